/*
 * Holds the fixed details of one scanner: where its channels start in the instrument's channel
 * list, the channel numbers shown for it, and its firmware and serial strings.
 */
using System;

namespace Garribex.MilliK.Instrument
{
    public class MilliScanner
    {
        #region Constructor
        public MilliScanner(int scannerIndex, int startChannelIndex, int channelCount, string firmwareVersion, string serialNumber)
        {
            this.startChannelIndex = startChannelIndex;
            // Channel numbers come from the scanner position, not from startChannelIndex: scanner
            // 0 starts at 10, scanner 2 at 30.
            this.startChannelNumber = (scannerIndex + 1) * 10;
            this.channelCount = channelCount;
            this.firmwareVersion = firmwareVersion;
            this.serialNumber = serialNumber;
        }
        #endregion

        #region Properties
        public int StartChannelIndex
        {
            get { return this.startChannelIndex; }
        }
        readonly int startChannelIndex;

        public int StartChannelNumber
        {
            get { return this.startChannelNumber; }
        }
        readonly int startChannelNumber;

        public int ChannelCount
        {
            get { return this.channelCount; }
        }
        readonly int channelCount;

		public string FirmwareVersion
		{
			get { return this.firmwareVersion; }
		}
		readonly string firmwareVersion;

		public string SerialNumber
		{
			get { return this.serialNumber; }
		}
		readonly string serialNumber;
		#endregion

		#region Object
		public override string ToString()
        {
            // The last channel number is start plus count minus one, so 8 channels starting at 10
            // show as 10-17.
            return String.Format("Start Index: {0}, Channels: {1}-{2}, Firmware: {3}, Serial: {4}", this.startChannelIndex, this.startChannelNumber, this.startChannelNumber + this.channelCount - 1, this.firmwareVersion, this.serialNumber);
        }
        #endregion
    }
}
