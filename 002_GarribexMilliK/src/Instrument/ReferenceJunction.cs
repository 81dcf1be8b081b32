/*
 * Holds a choice of source and a channel index that matters only when the source is Channel;
 * ToString turns the choice into display text.
 */
namespace Garribex.MilliK.Instrument
{
    public class ReferenceJunction
    {
        public enum MeasurementSource
        {
            Internal,
            Zero,
            Channel
        }

        private MeasurementSource source;
        private int channelIndex;

        public MeasurementSource Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }

        public int ChannelIndex
        {
            get
            {
                return channelIndex;
            }
            set
            {
                channelIndex = value;
            }
        }

        public override string ToString()
        {
            switch (source)
            {
                case MeasurementSource.Internal:

                    return Localisation.Instance["Internal"];

                case MeasurementSource.Zero:

                    return "0°C";

                case MeasurementSource.Channel:

                    // channelIndex is used as a position in Configuration.Instance.Channels, not
                    // matched against ChannelIndex, so it must lie within that list or the indexer
                    // throws.
                    Channel channel = Configuration.Instance.Channels[channelIndex];

                    return channel.Name;
            }

            // Reached only for a value outside the three named members.
            return string.Empty;
        }
    }
}
