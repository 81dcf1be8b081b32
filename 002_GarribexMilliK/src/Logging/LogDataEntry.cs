/*
 * Holds one logged sample (elapsed seconds, timestamp and channel values), exposed through
 * getters, and formats it as one comma-separated text line.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;

namespace Garribex.MilliK.Logging
{
	public class LogDataEntry
  {
    public LogDataEntry(double elapsed, DateTime time, double[] values)
	{
    if(values == null) throw new ArgumentNullException("values");
    this._elapsed = elapsed;
    this._time = time;
    // The wrapper does not copy the array, so later changes the caller makes to it show through
    // Values.
    this._values = new ReadOnlyCollection<double>(values);
    }

    public double Elapsed
    {
      get { return this._elapsed; }
    }

    public DateTime Time
    {
      get { return this._time; }
    }

    public ReadOnlyCollection<double> Values
    {
      get { return this._values; }
    }

    public override string ToString()
    {
      StringBuilder builder = new StringBuilder();
      // An elapsed time of 1.5 prints as "1.50 s", and a value of 0.1234 prints as "0.123".
      builder.AppendFormat("{0:F2} s", this._elapsed);
      builder.AppendFormat(", {0:dd/MM/yyyy HH:mm:ss}", this._time);
      foreach(double value in this._values)
      {
        builder.AppendFormat(", {0:F3}", value);
      }
      return builder.ToString();
    }
    
    // Helper fields
    public readonly double _elapsed;
    readonly DateTime _time;
    readonly ReadOnlyCollection<double> _values;
  }
}
