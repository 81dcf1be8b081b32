/*
 * Declares two SetpointTemperatureStart choices: ZeroMinutes or Immediately.
 */
namespace Garribex.MilliK.Instrument
{
    public enum SetpointTemperatureStart
    {
        ZeroMinutes,
        Immediately
    }
}
