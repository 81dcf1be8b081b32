/*
 * Pairs a raw instrument reading with a reading that may have been converted. The one-argument
 * constructor makes the two equal, and a NaN raw value marks an empty result.
 */
using System;

namespace Garribex.MilliK.Instrument
{
	public class ReadingResult
	{
		private double rawReading;
		private double reading;
		
		public ReadingResult(double rawReading)
		{
			this.rawReading = rawReading;
			this.reading = rawReading;
		}
		
		public ReadingResult(double rawReading, double reading)
		{
			this.rawReading = rawReading;
			this.reading = reading;
		}
		
		public double RawReading
		{
			get { return rawReading;}
		}

		public double Reading
		{
			get { return reading;}
		}
		
		/// <summary>
		/// Only the raw value is tested, so a NaN converted reading still counts as having a value.
		/// </summary>
		public bool HasValue
		{
			get { return !Double.IsNaN(rawReading);}
		}
		
		public static ReadingResult EmptyResult
		{
			get { return new ReadingResult(Double.NaN);}
		}
	}
}
