/*
 * Enumerates the six PrtRange values, one for each named range.
 */
namespace Garribex.MilliK.Instrument
{
    public enum PrtRange
    {
        Range115,
        Range460,
        Range1700,
        Range32K,
        Range130K,
        Range500K
    }
}
