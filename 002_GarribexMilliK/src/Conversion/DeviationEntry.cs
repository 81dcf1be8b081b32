/*
 * Plain mutable pair of a temperature and a voltage, set through the two-argument constructor or
 * the properties; neither value is checked or converted on the way in.
 */
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    public class DeviationEntry
    {
        private double temperature;
        private double voltage;

        /// <summary>
        /// Leaves both values at 0.0 until the properties are set.
        /// </summary>
        public DeviationEntry()
        {
        }

        public DeviationEntry(double temperature, double voltage)
        {
            this.temperature = temperature;
            this.voltage = voltage;
        }

        public double Temperature
        {
            get
            {
                return temperature;
            }
            set
            {
                temperature = value;
            }
        }

        public double Voltage
        {
            get
            {
                return voltage;
            }
            set
            {
                voltage = value;
            }
        }
    }
}
