/*
 * Enumerates the five SenseCurrent settings, from milliamp to microamp values.
 */
namespace Garribex.MilliK.Instrument
{
    public enum SenseCurrent
    {
        OneMilliAmp,
        OnePointFourOneFourMilliAmp,
        TwoMicroAmp,
        SevenMicroAmp,
        TenMicroAmp
    }
}
