namespace Garribex.MilliK.Instrument
{
    using System.Text;

    /// <summary>
    /// The codes and texts the measurement library and the settings files use for the instrument's
    /// enums.
    /// </summary>
    public static class InstrumentExtensions
    {
        /// <summary>
        /// NUL-terminated ASCII, as the library takes strings without a length.
        /// </summary>
        public static byte[] ToByteArray(this string text)
        {
            return Encoding.ASCII.GetBytes(text + "\0");
        }

        /// <summary>
        /// The library's units code: 0 Ohms, 1 mV, 2 mA.
        /// </summary>
        public static int UnitInMeasurementSystem(this Units units)
        {
            return (int)units;
        }

        /// <summary>
        /// The library's wires code: 0 not applicable, 3 or 4 wires.
        /// </summary>
        public static int WiresinMeasurementSystem(this Wires wires)
        {
            switch (wires)
            {
                case Wires.Three:
                    return 3;
                case Wires.Four:
                    return 4;
            }
            return 0;
        }

        /// <summary>
        /// The text Thermometer keeps and parses for the wiring.
        /// </summary>
        public static string WiresText(this Wires wires)
        {
            switch (wires)
            {
                case Wires.Three:
                    return "Three";
                case Wires.Four:
                    return "Four";
            }
            return "Not Applicable";
        }

        public static string Description(this SenseCurrent current)
        {
            switch (current)
            {
                case SenseCurrent.OneMilliAmp:
                    return "1 mA";
                case SenseCurrent.OnePointFourOneFourMilliAmp:
                    return "1.414 mA";
                case SenseCurrent.TwoMicroAmp:
                    return "2 µA";
                case SenseCurrent.SevenMicroAmp:
                    return "7 µA";
                case SenseCurrent.TenMicroAmp:
                    return "10 µA";
            }
            return string.Empty;
        }
    }
}
