using System;

namespace Garribex.MilliK.Instrument
{
    /// <summary>
    /// Readings are the difference channel1 minus channel2; both inputs must be non-null, since
    /// every property dereferences them.
    /// </summary>
    public class VirtualChannel : Channel
    {
        Channel channel1;
        Channel channel2;

        protected override bool IsVirtual { get { return true; } }

        /// <summary>
        /// Determines if the channel is enabled.  A virtual channel is only
        /// enabled if both of its inputs are enabled and share the same units.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                if (!channel1.IsEnabled || !channel2.IsEnabled)
                    return false;
                return channel1.Units == channel2.Units;
            }
            set 
            {
                // The stored flag is not consulted by the getter, which depends only on the two
                // inputs.
                base.IsEnabled = value;
            }
        }

        /// <summary>
        /// Determines if the channel is a thermocouple.
        /// </summary>
        public override bool IsThermocouple { get { return channel1.IsThermocouple || channel2.IsThermocouple; } }

        /// <summary>
        /// Get name:
        /// </summary>
        public override string Name { get { return string.Format("Channel {0}-{1}", channel1.ChannelNumber, channel2.ChannelNumber); } }

        /// <summary>
        /// Get short name:
        /// </summary>
        public override string ShortName { get { return string.Format("{0}-{1}", channel1.ChannelNumber, channel2.ChannelNumber); } }

        /// <summary>
        /// Get (scaled) units:
        /// </summary>
        public override Units Units
        {
            get
            {
                if (channel1.Units == channel2.Units)
                    return channel1.Units;
                // Mixed units make a difference meaningless, so Undefined is reported instead of
                // either channel's units.
                return Units.Undefined;
            }
            set
            {
                base.Units = value;
            }
        }

        /// <summary>
        /// Get raw units:
        /// </summary>
        public override Units RawUnits
        {
            get
            {
                if (channel1.RawUnits == channel2.RawUnits)
                    return channel1.RawUnits;
                return Units.Undefined;
            }
        }

        /// <summary>
        /// Get or set statistics count
        /// </summary>
        public override int StatisticsCount
        {
            // Statistics can only cover readings both inputs hold, so the smaller count wins; the
            // setter's value is not read back here.
            get { return Math.Min(channel1.StatisticsCount, channel2.StatisticsCount); }
            set { base.StatisticsCount = value; }
        }

        /// <summary>
        /// Synthesize readings based on the readings of the other two channels.
        /// </summary>
        public void OnNewReadings(double seconds)
        {
            // NaN is logged whenever the channel is disabled or units differ, so every reading
            // tick still produces a log entry.
            double diff = double.NaN;
            double rawDiff = double.NaN;
            // Even when enabled, scaled and raw units are checked separately: inputs can share
            // scaled units but not raw units, so one difference may be logged while the other
            // stays NaN.
            if (IsEnabled)
            {
                if (channel1.Units == channel2.Units)
                    diff = channel1.LastReading - channel2.LastReading;
                if (channel1.RawUnits == channel2.RawUnits)
                    rawDiff = channel1.LastRawReading - channel2.LastRawReading;
            }
            Log(seconds, diff, rawDiff);
        }

        public VirtualChannel(int channelIndex, Channel channel1, Channel channel2)
            : base(channelIndex)
        {
            this.channel1 = channel1;
            this.channel2 = channel2;
        }
    }
}
