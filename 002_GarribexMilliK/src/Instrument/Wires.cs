/*
 * Wire-count options: NA, Three or Four.
 */
namespace Garribex.MilliK.Instrument
{
    public enum Wires
    {
        NA,
        Three,
        Four
    }
}
