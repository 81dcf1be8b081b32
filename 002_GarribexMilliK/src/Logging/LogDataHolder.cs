/*
 * Holds logged entries together with per-channel names, units and decimal places, and computes a
 * mean, sample standard deviation, minimum and maximum for each channel. Callers build it with the
 * channel metadata, Add entries, then call Calculate; until then Means, StdDevs, Minima and Maxima
 * are null. When the first channel is named "Channel 1", Calculate may first append difference
 * columns for channels that share its units. It rewrites both the entries and the metadata, so
 * ChannelCount can grow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Garribex.MilliK.Logging
{
    public class LogDataHolder
    {
        /// <summary>
        /// Entries are kept in this list. Entries exposes a read-only wrapper over it, and
        /// Calculate may replace its contents.
        /// </summary>
        readonly List<LogDataEntry> _entries = new List<LogDataEntry>();

        /// <summary>
        /// These are set in the constructor, and Calculate replaces them when it adds difference
        /// channels.
        /// </summary>
        ReadOnlyCollection<string> _channels; 
        ReadOnlyCollection<string> _units;
        /// <summary>
        /// These stay null until Calculate runs.
        /// </summary>
        ReadOnlyCollection<double> _means;
        ReadOnlyCollection<double> _stdDevs;
        ReadOnlyCollection<double> _minima;
        ReadOnlyCollection<double> _maxima;
        ReadOnlyCollection<int> _decimalPlaces;

        public LogDataHolder(string[] channels, string[] units, int[] decimalPlaces)
        {
            if (channels == null)
            {
                throw new ArgumentNullException("channels");
            }

            if (units == null)
            {
                throw new ArgumentNullException("units");
            }

            if (channels.Length != units.Length)
            {
                throw new ArgumentException("The channels and units arrays must have the same length.");
            }

            if (channels.Length != decimalPlaces.Length)
            {
                throw new ArgumentException("The channels and decimal places arrays must have the same length.");
            }

            // ReadOnlyCollection wraps the caller's arrays without copying, so later writes to
            // those arrays by the caller show through here.
            _channels = new ReadOnlyCollection<string>(channels);
            _units = new ReadOnlyCollection<string>(units);
            _decimalPlaces = new ReadOnlyCollection<int>(decimalPlaces);
        }

        /// <summary>
        /// The number of channels.
        /// </summary>
        public int ChannelCount
        {
            get { return _channels.Count; }
        }

        /// <summary>
        /// Gets the number of entries.
        /// </summary>
        public int Count
        {
            get { return _entries.Count; }
        }

        public ReadOnlyCollection<string> Channels
        {
            get { return _channels; }
        }

        public ReadOnlyCollection<string> Units
        {
            get { return _units; }
        }

        public ReadOnlyCollection<int> DecimalPlaces
        {
            get { return _decimalPlaces; }
        }

        public ReadOnlyCollection<double> Means
        {
            get { return _means; }
        }

        public ReadOnlyCollection<double> StdDevs
        {
            get { return _stdDevs; }
        }

        public ReadOnlyCollection<double> Minima
        {
            get { return _minima; }
        }

        public ReadOnlyCollection<double> Maxima
        {
            get { return _maxima; }
        }

        public ReadOnlyCollection<LogDataEntry> Entries
        {
            // Each call makes a new wrapper over the live list, so it reflects later Add or
            // Calculate calls.
            get { return new ReadOnlyCollection<LogDataEntry>(_entries); }
        }

        public LogDataEntry this[int index]
        {
            get { return _entries[index]; }
        }

        /// <summary>
        /// Calculate indexes Values by channel, so each entry needs at least ChannelCount values.
        /// </summary>
        public void Add(LogDataEntry entry)
        {
            _entries.Add(entry);
        }

        /// <summary>
        /// Calculate the mean, standard deviation and the minimum and maximum for each data column.
        /// </summary>
        public void Calculate()
        {
            // Difference channels are derived only when channel 0 is named exactly "Channel 1" and
            // there is more than one channel. With zero channels, _channels[0] throws.
            if (_channels[0] == "Channel 1" && _channels.Count > 1)
            {
                bool[] equal = new bool[_channels.Count];
                // Channel 0 is never differenced against itself.
                equal[0] = false;

                for (int i = 1; i < equal.Length; i++)
                {
                    // A channel qualifies when its unit string equals channel 0's unit string.
                    equal[i] = _units[i] == _units[0];
                }

                int cnt = equal.Count(m => m);

                if (cnt > 0)
                {
                    // The old entries are copied before clearing, because each one is rebuilt with
                    // extra columns.
                    List<LogDataEntry> oldList = new List<LogDataEntry>(_entries);
                    _entries.Clear();

                    int idx = 0;

                    foreach (LogDataEntry entry in oldList)
                    {
                        // Example: units Ohms, Ohms, mV give equal = {false, true, false} and cnt
                        // 1. Values then has length 4, and values[3] = v1 − v0.
                        double[] values = new double[_channels.Count + cnt];
                        idx = 0;

                        for (int i = 0; i < _channels.Count; i++)
                        {
                            values[i] = entry.Values[i];

                            if (equal[i])
                            {
                                values[_channels.Count + idx] = entry.Values[i] - entry.Values[0];
                                idx++;
                            }
                        }

                        // Rebuilt entries keep their Elapsed and Time.
                        _entries.Add(new LogDataEntry(entry.Elapsed, entry.Time, values));
                    }

                    string[] channels = new string[_channels.Count + cnt];
                    string[] units = new string[_channels.Count + cnt];
                    int[] decimalPlaces = new int[_channels.Count + cnt];

                    idx = 0;

                    for (int i = 0; i < _channels.Count; i++)
                    {
                        channels[i] = _channels[i];
                        units[i] = _units[i];
                        decimalPlaces[i] = _decimalPlaces[i];
                        
                        if (equal[i])
                        {
                            // For example, "Channel 2" gets a derived column "Channel 2 - 1" with
                            // the same unit, shown with the smaller decimal-place count of the two
                            // channels.
                            channels[_channels.Count + idx] = _channels[i] + " - 1";
                            units[_channels.Count + idx] = _units[i];
                            decimalPlaces[_channels.Count + idx] = Math.Min(_decimalPlaces[0], _decimalPlaces[i]);
                            idx++;
                        }
                    }

                    _channels = new ReadOnlyCollection<string>(channels);
                    _units = new ReadOnlyCollection<string>(units);
                    _decimalPlaces = new ReadOnlyCollection<int>(decimalPlaces);
                }
            }
            double[] means = new double[_channels.Count];
            double[] stdDevs = new double[_channels.Count];
            double[] minima = new double[_channels.Count];
            double[] maxima = new double[_channels.Count];
            int[] totalValues = new int[_channels.Count];

            for (int i = 0; i < _channels.Count; i++)
            {
                // Infinity seeds let the first non-NaN value replace them. A channel holding only
                // NaN keeps +∞ as its minimum and −∞ as its maximum.
                minima[i] = Double.PositiveInfinity;
                maxima[i] = Double.NegativeInfinity;
            }

            foreach (LogDataEntry entry in _entries)
            {
                for (int i = 0; i < _channels.Count; i++)
                {
                    double value = entry.Values[i];

                    // NaN values are skipped, so totalValues counts only the real values in each
                    // channel.
                    if (!Double.IsNaN(value))
                    {
                        means[i] = means[i] + value;
                        minima[i] = Math.Min(value, minima[i]);
                        maxima[i] = Math.Max(value, maxima[i]);
                        ++totalValues[i];
                    }
                }
            }

            for (int i = 0; i < _channels.Count; i++)
            {
                // A channel with no real values gives 0/0, which is a NaN mean.
                means[i] /= totalValues[i];
            }

            foreach (LogDataEntry entry in _entries)
            {
                for (int i = 0; i < _channels.Count; i++)
                {
                    if (Double.IsNaN(entry.Values[i]))
                    {
                        continue;
                    }

                    // This second pass uses the finished means. Example: values 1, 2, 3 give mean
                    // 2, a squared sum of 2, 2/(3−1) = 1, and a standard deviation of 1.
                    double dev = entry.Values[i] - means[i];
                    stdDevs[i] = stdDevs[i] + dev * dev;
                }
            }

            for (int i = 0; i < _channels.Count; i++)
            {
                // With fewer than two real values there is no sample deviation, so NaN is stored.
                if (totalValues[i] > 1)
                {
                    stdDevs[i] = Math.Sqrt(stdDevs[i] / (totalValues[i] - 1));
                }
                else
                {
                    stdDevs[i] = Double.NaN;
                }
            }

            _means = new ReadOnlyCollection<double>(means);
            _stdDevs = new ReadOnlyCollection<double>(stdDevs);
            _minima = new ReadOnlyCollection<double>(minima);
            _maxima = new ReadOnlyCollection<double>(maxima);
        }

        /// <summary>
        /// Statistics get one extra decimal place. With decimalPlaces 3 and isStatistics true, the
        /// format is "F4" and 1.23456 becomes "1.2346" before Instrument.Channel.ToMetrologyFormat.
        /// ToString with no provider uses the current culture.
        /// </summary>
        public static string ToMetrologyFormat(double value, int decimalPlaces, bool isStatistics)
        {
            int d = decimalPlaces;

            if (isStatistics)
            {
                d++;
            }

            string format = string.Format("F{0}", d);

            return Instrument.Channel.ToMetrologyFormat(value.ToString(format));
        }
    }
}
