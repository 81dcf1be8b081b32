/*
 * Lists measurement units, with Undefined as the value for no unit.
 */
namespace Garribex.MilliK.Instrument
{
    public enum Units
    {
        Ohms,
        mV,
        mA,
        K,
        C,
        F,
        Undefined
    }
}
