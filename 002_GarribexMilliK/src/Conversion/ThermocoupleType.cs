/*
 * Enumerates the thermocouple types named by ThermocoupleType.
 */
namespace Garribex.MilliK.Conversion
{
    public enum ThermocoupleType
    {
        AuPt,
        B,
        E,
        J,
        K,
        L,
        N,
        R,
        S,
        T,
        PtPd
    }
}
