/*
 * Holds one measured value together with its time in seconds; both are set only by the constructor
 * and are read-only afterwards.
 */
namespace Garribex.MilliK.Instrument
{
	public struct ChannelReading
	{
		private double seconds;
		private double value;
		
		public ChannelReading(double seconds, double value)
		{
			this.seconds = seconds;
			this.value = value;
		}
		
		public double Seconds
		{
			get { return seconds;}
		}

		public double Value
		{
			get { return value;}
		}
	}
}
