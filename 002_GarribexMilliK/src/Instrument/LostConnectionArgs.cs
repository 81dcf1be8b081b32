/*
 * Event data carrying a channel number fixed at construction, since the setter is private;
 * ToString renders it as e.g. "Channel 3".
 */
using System;

namespace Garribex.MilliK.Instrument
{
    public class LostConnectionArgs : EventArgs
    {
        public LostConnectionArgs(int channelNumber)
        {
            ChannelNumber = channelNumber;
        }

        public int ChannelNumber
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("Channel {0}", this.ChannelNumber);
        }
    }
}
