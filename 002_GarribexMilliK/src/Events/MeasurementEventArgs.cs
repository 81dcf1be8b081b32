/*
 * Carries one measurement to event handlers. The constructor fixes the channel index, timestamp,
 * elapsed seconds, raw and converted readings, the converted units and an optional thermometer,
 * and the read-only properties return them. The raw units are not stored but worked out from the
 * thermometer, and ToString picks its layout by the same null check on that thermometer.
 */
namespace Garribex.MilliK.Events
{
    using System;
    using Garribex.MilliK.Instrument;

    public class MeasurementEventArgs : EventArgs
    {
        private int channelIndex;
        private DateTime time;
        private double seconds;
        public double rawReading;
        private double reading;
        private Units units;
        private Thermometer thermometer;

        public MeasurementEventArgs(int channelIndex, DateTime time, double seconds, double rawReading, double reading, Units units, Thermometer thermometer)
        {
            this.channelIndex = channelIndex;
            this.time = time;
            this.seconds = seconds;
            this.rawReading = rawReading;
            this.reading = reading;
            this.units = units;
            this.thermometer = thermometer;
        }

        public int ChannelIndex
        {
            get
            {
                return this.channelIndex;
            }
        }

        public DateTime Time
        {
            get
            {
                return this.time;
            }
        }

        public double Seconds
        {
            get
            {
                return this.seconds;
            }
        }

        public double RawReading
        {
            get
            {
                return this.rawReading;
            }
        }

        public double Reading
        {
            get
            {
                return this.reading;
            }
        }

        /// <summary>
        /// With no thermometer the raw value is taken to be in ohms. Otherwise the thermometer's
        /// MeasurementUnits decide, so this can differ from Units, which belongs to the converted
        /// reading.
        /// </summary>
        public Units RawUnits
        {
            get
            {
                return (this.thermometer != null ? this.thermometer.MeasurementUnits : Units.Ohms);
            }
        }

        public Units Units
        {
            get
            {
                return this.units;
            }
        }

        public Thermometer Thermometer
        {
            get
            {
                return this.thermometer;
            }
        }

        /// <summary>
        /// Both layouts give the time to the second, seconds to three decimals and readings to five
        /// significant digits. For example, seconds 12.3456 prints as 12.346 and reading 1234.567
        /// as 1234.6. Only the thermometer branch labels the raw reading with RawUnits and appends
        /// the thermometer's own text.
        /// </summary>
        public override string ToString()
        {
            if (this.thermometer == null)
            {
                return string.Format(
                    "Channel Index {0}, {1:dd/MM/yy HH:mm:ss}, {2:F3} s, {3:G5} {4}, {5:G5}",
                    this.channelIndex,
                    this.time,
                    this.seconds,
                    this.reading,
                    this.units,
                    this.rawReading);
            }
            else
            {
                return string.Format(
                    "Channel Index {0}, {1:dd/MM/yy HH:mm:ss}, {2:F3} s, {3:G5} {4}, {5:G5} {6}, {7}",
                    this.channelIndex,
                    this.time,
                    this.seconds,
                    this.reading,
                    this.units,
                    this.rawReading,
                    this.RawUnits,
                    this.thermometer.ToString());
            }
        }
    }
}
