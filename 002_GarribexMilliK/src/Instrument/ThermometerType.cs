/*
 * Enumerates the four thermometer kinds: PRT, Thermocouple, Thermistor, Transducer.
 */
namespace Garribex.MilliK.Instrument
{
    public enum ThermometerType
    {
        PRT,
        Thermocouple,
        Thermistor,
        Transducer
    }
}
