/*
 * Represents one measurement channel of the instrument. It holds the channel's settings:
 * thermometer name, display units, PRT range, samples, sense current and reference junction.
 * GetReading reads the channel through SerialInterface.Instance.Read and converts the raw value
 * with the thermometer's TemperatureConversion, applying thermocouple cold-junction compensation
 * where needed. Log appends a time, value and raw value to three parallel lists, trims them with
 * TrimData and recomputes rolling mean and standard deviation. The *Text properties format these
 * values with strings chosen by SetUnitFormats and group digits through ToMetrologyFormat.
 * WriteToFile and ReadFromFile persist the settings as a versioned "channel" XML element, and the
 * thermometer is looked up again in Configuration.Instance on every access.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Garribex.MilliK.Conversion;
using Garribex.MilliK.Calculation;
using System.Linq;

namespace Garribex.MilliK.Instrument
{
	public class Channel
	{
		/// <summary>
		/// Written as the "version" attribute. ReadFromFile branches on it: version 2 or lower
		/// reads the legacy "referenceJunction" element, 2 or higher reads "genericConversion", and
		/// 3 or higher reads the reference junction source and index.
		/// </summary>
		private const int fileVersion = 3;
		/// <summary>
		/// Raised from GetColdJunctionTemperature when an internal reference-junction read through
		/// Wrapper.GetRjTemperature reports failure.
		/// </summary>
		public event EventHandler<LostConnectionArgs> ScannerConnectionLost;

		#region --- Private Fields ---

        /// <summary>
        /// Size of the statistics window. The StatisticsCount setter limits it to 1–1000, and
        /// TrimData also uses it as the minimum number of points to keep.
        /// </summary>
        private int statisticsCount = 100;
		/// <summary>
		/// Span of x values (the seconds passed to Log) kept before TrimData drops old points; it
		/// is serialised under the element name "historyCount".
		/// </summary>
		private int secondsToStore = 600;

		/// <summary>
		/// Parallel lists: index i in xData, yData and yRawData describes the same logged point.
		/// Log appends to all three and TrimData removes from the front of all three, so they stay
		/// equal in length. GraphYData depends on this by indexing yData with positions found in
		/// xData.
		/// </summary>
		private List<double> yData = new List<double>(),
            yRawData = new List<double>(),
			xData = new List<double>();
		/// <summary>
		/// NaN marks "no statistics yet". The matching *Text properties show FsdText instead of a
		/// number while the value is NaN.
		/// </summary>
		private double mean = double.NaN, stdDev = double.NaN;
        private double rawMean = double.NaN, rawStdDev = double.NaN;

		/// <summary>
		/// Stored flag, which is also serialised; the IsEnabled getter still reports false for a
		/// multiplexed channel whatever this holds.
		/// </summary>
		private bool isEnabled = true;
		private int channelIndex;
		/// <summary>
		/// External channel number, computed once in the constructor. It is what SerialInterface
		/// and Wrapper receive, and ReadFromFile does not change it even when it overwrites
		/// channelIndex.
		/// </summary>
		private readonly int channelNumber;

		private double lastReading;
        private double lastRawReading;
		private string genericConversion = "";
		private int samples = 1;

		/// <summary>
		/// x value at or after which points appear in GraphXData and GraphYData. ClearGraph moves
		/// it forward, and ClearReadings resets it to 0.
		/// </summary>
		private double clearTime;
        /// <summary>
        /// Number of newest points the statistics cover. Log caps it at StatisticsCount and at the
        /// number of points held, and the Clear methods reset it to 0.
        /// </summary>
        private int pointsInStatistics;
		private readonly bool isMultiplexed;
		private PrtRange prtRange = PrtRange.Range460;

		private ReferenceJunction referenceJunction = new ReferenceJunction();

		private string thermometerName;

		/// <summary>
		/// Per-channel object built by the Thermometer getter when the configured entry is generic.
		/// It is reused while its Name still equals thermometerName, so a conversion set on it
		/// stays with this channel.
		/// </summary>
		private Thermometer genericThermometer;

		private Units units;
		private SenseCurrent senseCurrent;

		#region Read-Only Data Values
		/// <summary>
		/// These format strings stay empty until SetUnitFormats runs. With an empty format,
		/// double.ToString uses its default formatting.
		/// </summary>
		private string lastReadingFormat = "", loggedReadingFormat = "";
		private string meanFormat = "", sdFormat = "";
        private string lastRawReadingFormat = "";
        private string meanRawFormat = "", sdRawFormat = "";
		#endregion

		#region MeasurementWarning Values
		/// <summary>
		/// DateTime.MinValue makes the minutes-since properties return a very large value until a
		/// warning time is recorded.
		/// </summary>
		private DateTime timeOfLastRangeWarning = DateTime.MinValue,
			timeOfLastCalibrationDueWarning = DateTime.MinValue;
		#endregion

		#endregion

		#region --- Public Methods ---

		/// <summary>
		/// ToChannelNumber reads Configuration.Instance.MilliScanners for indexes of 3 or more, so
		/// the scanner configuration must already be loaded when expansion channels are
		/// constructed.
		/// </summary>
		public Channel(int index)
		{
			this.channelIndex = index;
			this.channelNumber = ToChannelNumber(index);
		}

		/// <summary>
		/// isMultiplexed is readonly and set only here; when true, IsEnabled always returns false.
		/// </summary>
		public Channel(int index, bool isMultiplexed) : this(index)
		{
			this.isMultiplexed = isMultiplexed;
		}

		#region Boolean Properties

		protected virtual bool IsVirtual
		{
			get { return false; }
		}

		/// <summary>
		/// Conceptual opposite to IsVirtual.  Physical channels have real thermometers attached.
		/// </summary>
		public bool IsPhysical
		{
			get { return !IsVirtual; }
		}

		public bool IsMultiplexed
		{
			get { return isMultiplexed; }
		}

		public bool IsTransducer
		{
			// Index 2 is the third built-in channel; ToChannelNumber gives it channel number 3.
			get { return (channelIndex == 2); }
		}

		public bool IsExpansion
		{
			// Expansion channels are physical channels past the three built-in ones, which are the
			// indexes ToChannelNumber maps through the MilliScanners.
			get { return (IsPhysical && channelIndex > 2); }
		}

		public virtual bool IsThermocouple
		{
			get
			{
				Thermometer thermometer = Thermometer;
				if (thermometer == null)
				{
					return false;
				}
				else
				{
					return (thermometer.Type == ThermometerType.Thermocouple);
				}
			}
		}

		#endregion

		#region Measurement Warning Properties
		/// <summary>
		/// The time when the last unbalanced range warning was reported for this channel.
		/// </summary>
		public DateTime TimeOfLastRangeWarning
		{
			get { return timeOfLastRangeWarning; }
			set { timeOfLastRangeWarning = value; }
		}

		/// <summary>
		/// The number of minutes since the last channel range warning occurred on this channel.
		/// </summary>
		public double MinutesSinceLastRangeWarning
		{
			// Before any warning time is set this measures from DateTime.MinValue, which gives a
			// huge value, so an "interval elapsed" test passes at once.
			get { return (DateTime.Now - timeOfLastRangeWarning).TotalMinutes; }
		}
		/// <summary>
		/// The time when the last calibration due warning was displayed for this channel.
		/// </summary>
		public DateTime TimeOfLastCalibrationDueWarning
		{
			get { return timeOfLastCalibrationDueWarning; }
			set { timeOfLastCalibrationDueWarning = value; }
		}

		/// <summary>
		/// The number of minutes since the last calibration due warning occurred on this channel.
		/// </summary>
		public double MinutesSinceLastCalibrationDueWarning
		{
			get { return (DateTime.Now - timeOfLastCalibrationDueWarning).TotalMinutes; }
		}

		#endregion

		#region Channel & Thermometer Properties

		public int ChannelIndex
		{
			get { return channelIndex; }
		}

		public int ChannelNumber
		{
			get { return channelNumber; }
		}

		public virtual string Name
		{
			get { return string.Format("Channel {0}", ChannelNumber); }
		}

		public virtual string ShortName
		{
			get { return ChannelNumber.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		}

		#endregion

		#region Reading-Related Properties
		public double LastReading
		{
			get { return lastReading; }
		}

		public string LastReadingText
		{
			get
			{
				if (!IsEnabled)
				{
					return "";
				}

				// A disabled channel shows nothing, a NaN reading shows FsdText, and any other
				// value is formatted with lastReadingFormat and then digit-grouped.
				return (double.IsNaN(lastReading)) ? FsdText : Channel.ToMetrologyFormat(lastReading.ToString(lastReadingFormat));
			}
		}

        public string LoggedReadingText
        {
            get
            {
                // Logged text skips the digit grouping, so the number stays machine-readable; it
                // is empty for NaN or a disabled channel.
                return (double.IsNaN(lastReading) || !IsEnabled) ? "" : lastReading.ToString(loggedReadingFormat);
            }
        }

        public double LastRawReading
        {
            get { return lastRawReading; }
        }

        public string LastRawReadingText
        {
            get
            {
                if (!IsEnabled)
                {
                    return "";
                }

                return (double.IsNaN(lastRawReading)) ? FsdText : Channel.ToMetrologyFormat(lastRawReading.ToString(lastRawReadingFormat));
            }
        }

        public string LoggedRawReadingText
        {
            get
            {
                // Raw values are logged with the same loggedReadingFormat as display values;
                // SetUnitFormats keeps no separate logged raw format.
                return (double.IsNaN(lastRawReading) || !IsEnabled) ? "" : lastRawReading.ToString(loggedReadingFormat);
            }
        }

        public string LastReadingFormat
        {
            get { return lastReadingFormat; }
        }

        public string LoggedReadingFormat
        {
            get { return loggedReadingFormat; }
        }

		public double Mean
		{
			get { return mean; }
		}

		public string MeanText
		{
			get
			{
				if (!IsEnabled)
				{
					return "";
				}

				return (double.IsNaN(mean)) ? FsdText : Channel.ToMetrologyFormat(mean.ToString(meanFormat));
			}
		}

		public double StdDev
		{
			get { return stdDev; }
		}

		public string StdDevText
		{
			get
			{
				if (!IsEnabled)
				{
					return "";
				}

				return (double.IsNaN(stdDev)) ? FsdText : Channel.ToMetrologyFormat(stdDev.ToString(sdFormat));
			}
		}

        public double RawMean
        {
            get { return rawMean; }
        }

        public string RawMeanText
        {
            get
            {
                if (!IsEnabled)
                {
                    return "";
                }

                return (double.IsNaN(rawMean)) ? FsdText : Channel.ToMetrologyFormat(rawMean.ToString(meanRawFormat));
            }
        }

        public double RawStdDev
        {
            get { return rawStdDev; }
        }

        public string RawStdDevText
        {
            get
            {
                if (!IsEnabled)
                {
                    return "";
                }

                return (double.IsNaN(rawStdDev)) ? FsdText : Channel.ToMetrologyFormat(rawStdDev.ToString(sdRawFormat));
            }
        }

		/// <summary>
		/// The number of points to use when calculating Mean and StdDev.
		/// </summary>
		public virtual int StatisticsCount
		{
			get { return statisticsCount; }
			set
			{
				// Valid window sizes are 1 to 1000 points; anything outside that throws before any
				// state changes.
				if (value < 1 || value > 1000)
				{
					throw new ArgumentOutOfRangeException("value", "The statistics count must be in the range 1 to 1000.");
				}

                statisticsCount = value;
                // When the window shrinks, the current point count is capped so it never exceeds
                // the new window. Mean and StdDev are not recalculated until the next Log.
                pointsInStatistics = Math.Min(pointsInStatistics, statisticsCount);
			}
		}

		/// <summary>
		/// The number of seconds to keep data between clears, up to a minimum of StatisticsCount
		/// points.
		/// This value will be trimmed anytime a new reading is logged.
		/// </summary>
		public int SecondsToStore
		{
			get { return secondsToStore; }
			set
			{
				secondsToStore = value;
				// Trims at once with the new span, so lowering the value can drop old points right
				// away, but never below StatisticsCount points.
				TrimData();
			}
		}

		public int PointsInStatistics
		{
			get { return pointsInStatistics; }
		}

		public List<double> YData
		{
			// Each of these returns a fresh copy made by ToList, so callers cannot change the
			// channel's internal history.
			get { return yData.ToList(); }
		}

        public List<double> YRawData
        {
            get { return yRawData.ToList(); }
        }

		public List<double> XData
		{
            get { return xData.ToList(); }
		}

		public List<double> GraphXData
		{
			get
			{
				List<double> result = new List<double>();
				// Keeps only points logged at or after the last ClearGraph; for example, with
				// clearTime 30, points at 29 are hidden and those at 30 or later are returned.
				foreach (double x in xData)
				{
					if (x >= clearTime)
					{
						result.Add(x);
					}
				}
				return result;
			}
		}

		public List<double> GraphYData
		{
			get
			{
				List<double> result = new List<double>();
				for (int i = 0; i < xData.Count; i++)
				{
					// Uses the x list to choose indexes into yData, which works because Log and
					// TrimData keep both lists the same length.
					if (xData[i] >= clearTime)
					{
						result.Add(yData[i]);
					}
				}

				return result;
			}
		}

		public virtual bool IsEnabled
		{
			get
			{
				// A multiplexed channel always reports disabled, while the stored flag is still
				// kept and serialised.
				return IsMultiplexed ? false : isEnabled;
			}

			set
			{
				isEnabled = value;
			}
		}

		public string ThermometerName
		{
			get { return thermometerName; }
			set
			{
				thermometerName = value;
				// If the current units are not offered by the newly named thermometer, the units
				// fall back to its measurement units. Unlike the Thermometer setter, this setter
				// does not call SetUnitFormats.
				if (!AvailableUnits.Contains(units))
				{
					units = Thermometer.MeasurementUnits;
				}
			}
		}

		public string GenericConversion
		{
			get { return genericConversion; }
			set
			{
				genericConversion = value;
				// The conversion is applied only when the current thermometer is generic. The name
				// is stored either way and is used again when the Thermometer getter builds a new
				// generic object.
				if ((Thermometer != null) && (Thermometer.IsGeneric))
				{
					Thermometer.Conversion = Configuration.Instance.CreateConversion(genericConversion);
				}
			}
		}

		/// <summary>
		/// Thermometer assigned to this channel.
		/// </summary>
		public Thermometer Thermometer
		{
			get
			{
				// Returns null when no name is set or the name is not in
				// Configuration.Instance.Thermometers. A non-generic entry is returned as the
				// shared configuration object itself.
				if (thermometerName == null)
				{
					return null;
				}
				else
				{
					if (!Configuration.Instance.Thermometers.ContainsKey(thermometerName))
					{
						return null;
					}

					Thermometer thermometer = Configuration.Instance.Thermometers[thermometerName];

					if (!thermometer.IsGeneric)
					{
						return thermometer;
					}
					else
					{
						// Cache hit: the generic object built for this same name is reused, so its
						// per-channel conversion is kept.
						if ((genericThermometer != null) && (genericThermometer.Name == thermometerName))
						{
							return genericThermometer;
						}

						switch (thermometer.Type)
						{
							case ThermometerType.PRT:
								// Three-wire PRTs get the 3-wire generic object and every other
								// wiring gets the 4-wire one. A thermometer type without a case
								// here throws.
								genericThermometer = thermometer.Wires == Wires.Three ? Thermometer.CreateGeneric3WirePrt() : Thermometer.CreateGeneric4WirePrt();
								break;
							case ThermometerType.Thermocouple:
								genericThermometer = Thermometer.CreateGenericThermocouple();
								break;
							case ThermometerType.Thermistor:
								genericThermometer = Thermometer.CreateGenericThermistor();
								break;
							case ThermometerType.Transducer:
								genericThermometer = Thermometer.CreateGenericTransducer();
								break;
							default:
								throw new Exception("Unknown thermometer type: " + thermometer.Type);
						}

						// Attaches the stored generic conversion only when it is non-empty and
						// listed among the conversion types for this thermometer type; otherwise
						// the new object keeps whatever conversion its factory gave it.
						if ((genericConversion != "") && Configuration.Instance.GetConversionTypes(thermometer.Type, true).Contains(genericConversion))
						{
							genericThermometer.Conversion = Configuration.Instance.CreateConversion(genericConversion);
						}

						return genericThermometer;
					}
				}
			}

			set
			{
				// Only the name is stored, and the getter resolves it again through configuration.
				// An object that is not registered in Configuration.Instance.Thermometers
				// therefore reads back as null.
				thermometerName = value.Name;
				if (!AvailableUnits.Contains(units))
				{
					units = value.MeasurementUnits;
				}

				// Refreshes the format strings, because the units or thermocouple status may have
				// changed.
				SetUnitFormats();
			}
		}

		/// <summary>
		/// Units currently being displayed for this channel
		/// </summary>
		public virtual Units Units
		{
			get { return units; }
			set
			{
				// Virtual channels accept any units. Physical channels accept only the units
				// listed in AvailableUnits, so they need a thermometer to be assigned first.
				if (!IsVirtual && !AvailableUnits.Contains(value))
				{
					throw new ArgumentException("The choice of units is invalid for this channel.");
				}

				units = value;
				SetUnitFormats();
			}
		}

		/// <summary>
		/// Returns the units that should be contained in the RawReading.
		/// </summary>
		public virtual Units RawUnits
		{
			get
			{
				Thermometer thermometer = Thermometer;
				// With no thermometer, raw values are described in the display units.
				return thermometer == null ? Units : thermometer.MeasurementUnits;
			}
		}
		#endregion

		#region PRT-related Properties

		/// <summary>
		/// The number of samples per reading.
		/// </summary>
		public int Samples
		{
			get { return samples; }
			set
			{
				// The incoming value must lie in the range 1 to 100.
				if (value < 1 || value > 100)
				{
					throw new ArgumentOutOfRangeException("value", "The number of samples per reading must be in the range 1 to 100.");
				}

				samples = value;
			}
		}

		/// <summary>
		/// Range of the channel electronics
		/// </summary>
		public PrtRange PrtRange
		{
			get { return prtRange; }
			set
			{
				prtRange = value;
				SetUnitFormats();
			}
		}

		/// <summary>
		/// The currently selected range for this channel. Units dependent on measurement system.
		/// </summary>
		public string RangeText
		{
			get
			{
				// For PRTs, only the 115 Ω and 460 Ω ranges have a label here; other PRT ranges
				// and unknown types show the localised "Invalid" text.
				switch (Thermometer.Type)
				{
					case ThermometerType.PRT:
						switch (prtRange)
						{
							case PrtRange.Range115: return "115Ω";
							case PrtRange.Range460: return "460Ω";
							default: return Localisation.Instance["Invalid"];
						}
					case ThermometerType.Thermocouple: return "±115mV";
					case ThermometerType.Thermistor: return "500kΩ";
					case ThermometerType.Transducer: return "30mA";
					default: return Localisation.Instance["Invalid"];
				}
			}
		}

		/// <summary>
		/// Maps a thermometer type and PRT range to the integer range code passed to
		/// SerialInterface.Read. Only PRTs use the range argument. Thermistors always get 5, the
		/// same code as Range500K, and any case not listed falls back to 0.
		/// </summary>
		public static int RangeInMeasurementSystem(ThermometerType thermometerType, PrtRange range)
		{
			switch (thermometerType)
			{
				case ThermometerType.PRT:
					switch (range)
					{
						case PrtRange.Range115: return 0;
						case PrtRange.Range460: return 1;
						case PrtRange.Range1700: return 2;
						case PrtRange.Range32K: return 3;
						case PrtRange.Range130K: return 4;
						case PrtRange.Range500K: return 5;
						default: return 0;
					}
				case ThermometerType.Thermocouple: return 0;
				case ThermometerType.Thermistor: return 5;
				case ThermometerType.Transducer: return 0;
				default: return 0;
			}
		}

		#endregion

		/// <summary>
		/// Current channel measurement mode
		/// </summary>
		public SenseCurrent SenseCurrent
		{
			get { return senseCurrent; }
			set { senseCurrent = value; }
		}

		/// <summary>
		/// How the reference junction voltage for a thermocouple is derived
		/// </summary>
		public ReferenceJunction ReferenceJunction
		{
			get { return referenceJunction; }
			set { referenceJunction = value; }
		}

		#region Formatting Assistance Properties

		public string UnitsText
		{
			get
			{
				// Gives the display symbol for each unit; units without a case fall back to the
				// enum name.
				switch (Units)
				{
					case Units.Ohms: return "Ω";
					case Units.mV: return "mV";
					case Units.mA: return "mA";
					case Units.C: return "°C";
					case Units.F: return "°F";
					case Units.K: return "K";
					case Units.Undefined: return "";
					default: return units.ToString();
				}
			}
		}

		public string RawUnitsText
		{
			get
			{
				switch (RawUnits)
				{
					case Units.Ohms: return "Ω";
					case Units.mV: return "mV";
					case Units.mA: return "mA";
					case Units.Undefined: return "";
					default: return units.ToString();
				}
			}
		}

		public string SimpleUnitsText
		{
			get
			{
				switch (units)
				{
					// ASCII-only short forms, for example "R" for ohms and "C" for Celsius.
					case Units.Ohms: return "R";
					case Units.C: return "C";
					case Units.F: return "F";
					case Units.Undefined: return "";
					default: return units.ToString();
				}
			}
		}

		public List<Units> AvailableUnits
		{
			get
			{
				// Empty when there is no thermometer. The measurement units always come first, and
				// K, C and F are added only when a conversion exists. For example, a PRT measured
				// in Ohms with a conversion gives [Ohms, K, C, F].
				List<Units> result = new List<Units>();

				if (Thermometer == null)
				{
					return result;
				}

				// always put input units first
				result.Add(Thermometer.MeasurementUnits);

				if (Thermometer.Conversion != null)
				{
					result.Add(Units.K);
					result.Add(Units.C);
					result.Add(Units.F);
				}

				return result;
			}
		}

		public static string FsdText
		{
			// Localised text shown in place of any NaN value.
			get { return Localisation.Instance["±FSD"]; }
		}
		#endregion
		#endregion

		#region --- Public Methods ---

		public void ClearReadings()
		{
			// Full reset: the history, the statistics and the graph threshold are all cleared.
			yData.Clear();
            yRawData.Clear();
			xData.Clear();
            pointsInStatistics = 0;
			mean = double.NaN;
			stdDev = double.NaN;
			rawMean = double.NaN;
			rawStdDev = double.NaN;
			clearTime = 0.0;
		}

		public void ClearStatistics()
		{
            // Keeps the logged history and resets only the statistics window. The next Log then
            // counts 1 point and sets mean to that reading with a standard deviation of 0.
            pointsInStatistics = 0;
			mean = double.NaN;
			stdDev = double.NaN;
			rawMean = double.NaN;
			rawStdDev = double.NaN;
		}

		public void ClearGraph()
		{
			// Hides the existing points from GraphXData and GraphYData while keeping them for
			// statistics. The point at the last x still passes the >= test, so it stays visible.
			clearTime = xData.Count > 0 ? xData.Last() : 0.0;
		}

		/// <summary>
		/// Gets a measurement from the instrument and passes it to the channel with associated measurement/conversion
		/// </summary>
		/// <param name="alwaysReturnCelsius">Returned value will always be celsius (ignore channel displayed units)</param>
		/// <param name="addColdJunction">If reading is a thermocouple, the cold junction voltage is added to the reading</param>
		/// <returns>Measurement result or an empty result in case of an error.</returns>
		public ReadingResult GetReading(bool alwaysReturnCelsius, bool addColdJunction)
		{
			// Reads this channel with its own thermometer and display units. There are three
			// outcomes: the raw value when no conversion is needed, the raw value when no
			// conversion exists, or the raw value plus a converted temperature. Any exception,
			// including a missing thermometer, yields ReadingResult.EmptyResult.
			double rawReading = 0;
			ReadingResult result;
			try
			{
				int channelNumber = this.channelNumber;
				int measurementSystemUnits = Thermometer.MeasurementUnits.UnitInMeasurementSystem();
				int measurementSystemRange = Channel.RangeInMeasurementSystem(Thermometer.Type, PrtRange);
				int measurementSystemWires = Thermometer.Wires.WiresinMeasurementSystem();
				// The sense-current flag is sent only when the thermometer supports it and the
				// channel is set to the OnePointFourOneFourMilliAmp mode.
				bool senseCurrent = Thermometer.HasSenseCurrent && SenseCurrent == SenseCurrent.OnePointFourOneFourMilliAmp;
				if ((Thermometer.Type == ThermometerType.PRT) || (Thermometer.Type == ThermometerType.Thermistor))
				{
					// PRTs and thermistors whose wiring maps to code 0 are read with code 4
					// instead.
					if (measurementSystemWires == 0)
					{
						measurementSystemWires = 4;
					}
				}

				try
				{
					// A communication failure returns an empty result at once, before any
					// conversion is attempted.
					rawReading = SerialInterface.Instance.Read(channelNumber, measurementSystemUnits, measurementSystemRange, measurementSystemWires, senseCurrent);
				}
				catch (Exception)
				{
                    return ReadingResult.EmptyResult;
				}
				Units desiredUnits = units;

				// Use value straight from instrument
				if ((desiredUnits == Thermometer.MeasurementUnits) && !alwaysReturnCelsius)
				{
					if (Thermometer.Type == ThermometerType.Thermocouple)
					{
						// Add cold junction if thermocouple
						if (addColdJunction)
						{
							rawReading += GetColdJunctionVoltage(Thermometer);
						}
					}

					// Convert to mV
					if (desiredUnits == Units.mV)
					{
						// Scales the read value by 1000 for mV display, treating it as volts; for
						// example, 0.004123 becomes 4.123.
						rawReading *= 1000;
					}
					return new ReadingResult(rawReading);
				}

				// Discard a conversion that does not match the thermometer type
				if ((Thermometer.Conversion != null) && (Thermometer.Conversion.ThermometerType != Thermometer.Type))
				{
					// Clears a conversion built for a different thermometer type. For a
					// non-generic thermometer this changes the shared configuration object, so
					// other channels using it see the change.
					Thermometer.Conversion = null;
				}

				// no conversion but they want celsius
				if (Thermometer.Conversion == null)
				{
					if (alwaysReturnCelsius)
					{
						// This exception is caught by the outer catch and turns into
						// ReadingResult.EmptyResult.
						throw new Exception("Unable to return celsius, no conversion available");
					}
				}

				// Handle case of unconvertible reading where no conversion is present
				if (Thermometer.Conversion == null)
				{
					if (Thermometer.Type == ThermometerType.Thermocouple)
					{
						// Conversion is null here, so GetColdJunctionVoltage returns 0, but it
						// still performs the reference-junction temperature lookup first.
						rawReading += GetColdJunctionVoltage(Thermometer);
					}
					if (desiredUnits == Units.mV)
					{
						rawReading *= 1000;
					}
                    return new ReadingResult(rawReading);
				}

				// If we have a conversion we can convert raw units to celsius
				TemperatureConversion conversion = Thermometer.Conversion;
				// This first conversion uses no cold-junction temperature. The Celsius branch
				// below returns it as is, and the thermocouple path converts again after setting
				// the cold junction.
				double temperature = conversion.ToTemperature(rawReading);

				// if they want celsius, we are done
				if (alwaysReturnCelsius)
				{
					// Forced Celsius returns the temperature from above, without cold-junction
					// compensation. The raw value still gets the cold-junction voltage, and it is
					// scaled according to the measurement units, not the display units.
					if (Thermometer.Type == ThermometerType.Thermocouple)
					{
						rawReading += GetColdJunctionVoltage(Thermometer);
					}
					if (Thermometer.MeasurementUnits == Units.mV)
					{
						rawReading *= 1000;
					}
                    return new ReadingResult(rawReading, temperature);
				}

				// if thermocouple we have to explicitly use the cold junction compensation
				if (Thermometer.Type == ThermometerType.Thermocouple)
				{
					ThermocoupleConversion thermocoupleConversion = conversion as ThermocoupleConversion;
					if (thermocoupleConversion != null)
					{
						// Stores the reference-junction temperature on the conversion object,
						// which keeps it, and then converts again with compensation.
						thermocoupleConversion.ColdJunctionTemperature = GetColdJunctionTemperature(Thermometer);
					}

					temperature = conversion.ToTemperature(rawReading);
				}

				// convert temperature to current display units
				double result2;
				switch (desiredUnits)
				{
					// Only temperature units can be reached here. Electrical display units that
					// differ from the measurement units throw, and the result is empty.
					default:
						throw new Exception(String.Format("Unhandled unit ({0})", units));
					case Units.C:
						result2 = temperature;
						break;
					case Units.F:
						result2 = TemperatureConversion.CelsiusToFahrenheit(temperature);
						break;
					case Units.K:
						result2 = TemperatureConversion.CelsiusToKelvin(temperature);
						break;
				}

				if (Thermometer.Type == ThermometerType.Thermocouple)
				{
					ThermocoupleConversion thermocoupleConversion = conversion as ThermocoupleConversion;
					if (thermocoupleConversion != null)
					{
						// Adds the cold-junction voltage for the temperature already stored on the
						// conversion, so the reference junction is not read a second time.
						double coldJunctionVoltage = thermocoupleConversion.ToColdJunctionVoltage(thermocoupleConversion.ColdJunctionTemperature);
						rawReading += coldJunctionVoltage;
					}
				}

				// convert raw units to mV
				if (Thermometer.MeasurementUnits == Units.mV)
				{
					rawReading *= 1000;
				}
				result = new ReadingResult(rawReading, result2);
			}
			catch (Exception)
			{
                // Any exception from conversion, an unknown type or a missing thermometer becomes
                // ReadingResult.EmptyResult.
                result = ReadingResult.EmptyResult;
			}

			return result;
		}

		/// <summary>
		/// Gets a measurement from the instrument and converts to celsius using supplied thermometer conversion.
		/// </summary>
		/// <param name="thermometer">Thermometer information to use in reading and converting.</param>
		/// <param name="readingUnits">Requested temperature or voltage for return value.</param>
		/// <param name="alwaysReturnCelsius">Ignore readingUnits, always return celsius.</param>
		/// <returns>Measurement result or an empty result in case of an error.</returns>
		public ReadingResult GetReading(Thermometer thermometer, Units readingUnits, bool alwaysReturnCelsius)
		{
			// Follows the same steps as the other overload, but with a supplied thermometer and
			// unit. It ignores the channel's Thermometer and units, and on the direct path it
			// always adds the cold-junction voltage for thermocouples. Clearing a mismatched
			// conversion changes the thermometer object that was passed in.
			double rawReading;
			ReadingResult result;
			try
			{
				int channelNumber = this.channelNumber;
				int measurementSystemUnits = thermometer.MeasurementUnits.UnitInMeasurementSystem();
				int measurementSystemRange = Channel.RangeInMeasurementSystem(thermometer.Type, PrtRange);
				int measurementSystemWires = thermometer.Wires.WiresinMeasurementSystem();
				bool senseCurrent = thermometer.HasSenseCurrent && SenseCurrent == SenseCurrent.OnePointFourOneFourMilliAmp;
				if ((thermometer.Type == ThermometerType.PRT) || (thermometer.Type == ThermometerType.Thermistor))
				{
					if (measurementSystemWires == 0)
					{
						measurementSystemWires = 4;
					}
				}

				try
				{
					rawReading = SerialInterface.Instance.Read(channelNumber, measurementSystemUnits, measurementSystemRange, measurementSystemWires, senseCurrent);
				}
                catch (Exception)
                {
                    return ReadingResult.EmptyResult;
                }

				// Use value straight from instrument
				if ((readingUnits == thermometer.MeasurementUnits) && !alwaysReturnCelsius)
				{
					if (thermometer.Type == ThermometerType.Thermocouple)
					{
						// Add cold junction if thermocouple
						rawReading += GetColdJunctionVoltage(thermometer);
					}

					// Convert to mV
					if (readingUnits == Units.mV)
					{
						rawReading *= 1000;
					}
					return new ReadingResult(rawReading);
				}

				// Discard a conversion that does not match the thermometer type
				if ((thermometer.Conversion != null) && (thermometer.Conversion.ThermometerType != thermometer.Type))
				{
					thermometer.Conversion = null;
				}

				// no conversion but they want celsius
				if (thermometer.Conversion == null)
				{
					if (alwaysReturnCelsius)
					{
						throw new Exception("Unable to return celsius, no conversion available");
					}
				}

				// Handle case of unconvertible reading where no conversion is present
				if (thermometer.Conversion == null)
				{
					if (thermometer.Type == ThermometerType.Thermocouple)
					{
						rawReading += GetColdJunctionVoltage(thermometer);
					}
					if (readingUnits == Units.mV)
					{
						rawReading *= 1000;
					}
					return new ReadingResult(rawReading);
				}

				// If we have a conversion we can convert raw units to celsius
				TemperatureConversion conversion = thermometer.Conversion;
				double temperature = conversion.ToTemperature(rawReading);

				// if they want celsius, we are done
				if (alwaysReturnCelsius)
				{
					if (thermometer.Type == ThermometerType.Thermocouple)
					{
						rawReading += GetColdJunctionVoltage(thermometer);
					}
					if (thermometer.MeasurementUnits == Units.mV)
					{
						rawReading *= 1000;
					}
					return new ReadingResult(rawReading, temperature);
				}

				// if thermocouple we have to explicitly use the cold junction compensation
				if (thermometer.Type == ThermometerType.Thermocouple)
				{
					ThermocoupleConversion thermocoupleConversion = conversion as ThermocoupleConversion;
					if (thermocoupleConversion != null)
					{
						thermocoupleConversion.ColdJunctionTemperature = GetColdJunctionTemperature(thermometer);
					}

					temperature = conversion.ToTemperature(rawReading);
				}

				// convert temperature to current display units
				double result2;
				switch (readingUnits)
				{
					default:
						throw new Exception(String.Format("Unhandled unit ({0})", units));
					case Units.C:
						result2 = temperature;
						break;
					case Units.F:
						result2 = TemperatureConversion.CelsiusToFahrenheit(temperature);
						break;
					case Units.K:
						result2 = TemperatureConversion.CelsiusToKelvin(temperature);
						break;
				}

				if (thermometer.Type == ThermometerType.Thermocouple)
				{
					ThermocoupleConversion thermocoupleConversion = conversion as ThermocoupleConversion;
					if (thermocoupleConversion != null)
					{
						double coldJunctionVoltage = thermocoupleConversion.ToColdJunctionVoltage(thermocoupleConversion.ColdJunctionTemperature);
						rawReading += coldJunctionVoltage;
					}
				}

				// convert raw units to mV
				if (thermometer.MeasurementUnits == Units.mV)
				{
					rawReading *= 1000;
				}
				result = new ReadingResult(rawReading, result2);
			}
			catch (Exception)
			{
                result = ReadingResult.EmptyResult;
			}

			return result;
		}

        public double GetColdJunctionTemperature(Thermometer thermometer)
        {
            // Throws for a null or non-thermocouple thermometer. Callers inside GetReading turn
            // these exceptions into empty results.
            if (thermometer == null)
            {
                throw new ArgumentException("The thermometer reference cannot be null.");
            }

            if (thermometer.Type != ThermometerType.Thermocouple)
            {
                throw new InvalidOperationException("The thermometer is not a thermocouple.");
            }

            double coldJunctionTemperature = 0;

            switch (referenceJunction.Source)
            {
                case ReferenceJunction.MeasurementSource.Zero:
                    coldJunctionTemperature = 0;
                    break;
                case ReferenceJunction.MeasurementSource.Internal:
                    // While SerialInterface is emulating, the internal junction reads as 0 °C
                    // without touching the hardware.
                    if (SerialInterface.Instance.IsEmulating)
                    {
                        coldJunctionTemperature = 0;
                    }
                    else
                    {
                        // On failure the event is raised and the method continues, returning
                        // whatever value GetRjTemperature left in coldJunctionTemperature, which
                        // started at 0.
                        bool success = Wrapper.GetRjTemperature(channelNumber, ref coldJunctionTemperature);
                        // Control is told through event.
                        if (!success)
                        {
							if (ScannerConnectionLost != null)
							{
								ScannerConnectionLost(this, new LostConnectionArgs(channelNumber));
							}
                        }
                    }
                    break;
                case ReferenceJunction.MeasurementSource.Channel:
                    // Reads another channel, chosen by index from Configuration.Instance.Channels,
                    // in Celsius. If that read fails, the Reading of the empty result is used as
                    // the temperature.
                    Channel channel = Configuration.Instance.Channels[(int)referenceJunction.ChannelIndex];
                    ReadingResult result = channel.GetReading(true, true);
                    coldJunctionTemperature = result.Reading;
                    break;
                default:
                    throw new Exception(string.Format("Unhandled reference junction type ({0})", referenceJunction));
            }

            return coldJunctionTemperature;
        }

        private double GetColdJunctionVoltage(Thermometer thermometer)
        {
            // Performs the temperature lookup even when the conversion is not a
            // ThermocoupleConversion, in which case the voltage is 0. A non-thermocouple
            // thermometer throws from the lookup.
            double rj = GetColdJunctionTemperature(thermometer);

            ThermocoupleConversion conversion = thermometer.Conversion as ThermocoupleConversion;
            return conversion != null ? conversion.ToColdJunctionVoltage(rj) : 0;
        }

		#region Save & Load from Files Methods
		public void WriteToFile(XmlTextWriter writer)
		{
			// ReadFromFile reads these child elements one after another with ReadElementString, so
			// their order here must match the read order there.
			writer.WriteStartElement("channel");
			writer.WriteAttributeString("version", XmlConvert.ToString(fileVersion));
			writer.WriteElementString("channelIndex", XmlConvert.ToString(channelIndex));
			writer.WriteElementString("statisticsCount", XmlConvert.ToString(statisticsCount));
			writer.WriteElementString("historyCount", XmlConvert.ToString(secondsToStore));
			writer.WriteElementString("isEnabled", XmlConvert.ToString(isEnabled));
			writer.WriteElementString("thermometerName", thermometerName);
			writer.WriteElementString("samples", XmlConvert.ToString(samples));
			writer.WriteElementString("prtRange", XmlConvert.ToString((int)prtRange));
			writer.WriteElementString("units", XmlConvert.ToString((int)units));
			writer.WriteElementString("senseCurrent", XmlConvert.ToString((int)senseCurrent));
			// Version 2:
			if ((genericThermometer != null) && (genericThermometer.Conversion != null))
			{
				// The stored conversion comes from the cached generic object, not from the
				// genericConversion field. The name goes through EncodeName, and "None" is written
				// when there is no generic conversion.
				writer.WriteElementString("genericConversion", XmlConvert.EncodeName(genericThermometer.Conversion.Name));
			}
			else
			{
				writer.WriteElementString("genericConversion", "None");
			}
			// Version 3:
			writer.WriteElementString("referenceJunctionSource", XmlConvert.ToString((int)referenceJunction.Source));
			writer.WriteElementString("referenceJunctionIndex", XmlConvert.ToString((int)referenceJunction.ChannelIndex));
			writer.WriteEndElement();
		}

		public void ReadFromFile(XmlTextReader reader)
		{
			// Advance to the channel node.
			do
			{
				// Skips nodes until a "channel" start element is reached, leaving the reader on it
				// so its version attribute can be read.
				reader.Read();
				if ((reader.NodeType == XmlNodeType.Element) && reader.Name == "channel")
				{
					break;
				}
			}
			while (!reader.EOF);

			int version = XmlConvert.ToInt32(reader.GetAttribute("version"));
			// Moves from the channel start element to its first child. Each ReadElementString call
			// then consumes one element and moves past it.
			reader.Read();
			// Fields are assigned directly, without the range checks in the StatisticsCount and
			// Samples setters and without calling SetUnitFormats. The format strings therefore
			// stay as they were until SetUnitFormats runs.
			channelIndex = XmlConvert.ToInt32(reader.ReadElementString("channelIndex"));
			statisticsCount = XmlConvert.ToInt32(reader.ReadElementString("statisticsCount"));
			secondsToStore = XmlConvert.ToInt32(reader.ReadElementString("historyCount"));
			isEnabled = XmlConvert.ToBoolean(reader.ReadElementString("isEnabled"));
			thermometerName = reader.ReadElementString("thermometerName");
			samples = XmlConvert.ToInt32(reader.ReadElementString("samples"));
			prtRange = (PrtRange)XmlConvert.ToInt32(reader.ReadElementString("prtRange"));
			units = (Units)XmlConvert.ToInt32(reader.ReadElementString("units"));
			senseCurrent = (SenseCurrent)XmlConvert.ToInt32(reader.ReadElementString("senseCurrent"));

			if (version <= 2)
			{
				int rjMode = XmlConvert.ToInt32(reader.ReadElementString("referenceJunction"));
				// Maps the legacy reference-junction modes: 0–2 use that channel index, 3 means
				// internal and 4 means zero. Any other value leaves the reference junction
				// unchanged.
				switch (rjMode)
				{
					case 0:
						referenceJunction.Source = ReferenceJunction.MeasurementSource.Channel;
						referenceJunction.ChannelIndex = 0;
						break;
					case 1:
						referenceJunction.Source = ReferenceJunction.MeasurementSource.Channel;
						referenceJunction.ChannelIndex = 1;
						break;
					case 2:
						referenceJunction.Source = ReferenceJunction.MeasurementSource.Channel;
						referenceJunction.ChannelIndex = 2;
						break;
					case 3:
						referenceJunction.Source = ReferenceJunction.MeasurementSource.Internal;
						break;
					case 4:
						referenceJunction.Source = ReferenceJunction.MeasurementSource.Zero;
						break;
					default:
						break;
				}
			}
			if (version >= 2)
			{
				// Goes through the property so a generic thermometer picks up the conversion at
				// once. This relies on thermometerName having been read above.
				GenericConversion = XmlConvert.DecodeName(reader.ReadElementString("genericConversion"));
			}
			if (version >= 3)
			{
				// Version 3 values override anything set by the legacy mapping.
				referenceJunction.Source = (ReferenceJunction.MeasurementSource)(XmlConvert.ToInt32(reader.ReadElementString("referenceJunctionSource")));
				referenceJunction.ChannelIndex = XmlConvert.ToInt32(reader.ReadElementString("referenceJunctionIndex"));
			}
		}

		#endregion

		#endregion

        #region --- Public Methods: PrivateDelegate Support Methods ---
        /// <summary>
        /// Records one point and updates the statistics. The count grows by one per call, up to
        /// StatisticsCount; for example, with a window of 100, the 150th call still leaves
        /// pointsInStatistics at 100.
        /// </summary>
        public void Log(double seconds, double value, double rawValue)
        {
            lastReading = value;
            lastRawReading = rawValue;
            xData.Add(seconds);
            yData.Add(value);
            yRawData.Add(rawValue);
            TrimData();

            pointsInStatistics++;
            pointsInStatistics = Math.Min(pointsInStatistics, StatisticsCount);
            // Makes sure the count never exceeds the number of points actually held.
            pointsInStatistics = Math.Min(pointsInStatistics, yData.Count);

            if (pointsInStatistics > 1)
            {
                // The display and raw statistics use the same point count, so both cover the same
                // points.
                Statistics.CalculateStatistics(yData, pointsInStatistics, out mean, out stdDev);
                Statistics.CalculateStatistics(yRawData, pointsInStatistics, out rawMean, out rawStdDev);
            }
            else if (pointsInStatistics == 1)
            {
                // A single point has itself as the mean and a standard deviation of 0.
                mean = lastReading;
                stdDev = 0.0;

                rawMean = lastRawReading;
                rawStdDev = 0.0;
            }
        }

        private void TrimData()
        {
            // Drops the oldest points only while the span from first to last x exceeds
            // secondsToStore and more than StatisticsCount points remain. For example, with a span
            // of 600, a window of 100 and points every 10 s, trimming starts at the 101st point
            // and holds the list at 100. With points every 1 s, the list settles at 601 points.
            if (xData.Count > 1)
            {
                while (xData[xData.Count - 1] - xData[0] > secondsToStore && xData.Count > StatisticsCount)
                {
                    xData.RemoveAt(0);
                    yRawData.RemoveAt(0);
                    yData.RemoveAt(0);
                }
            }
        }
        #endregion

		#region --- Private Methods ---
		/// <summary>
		/// Sets the display formats from the current units, then derives the raw formats. Ohm
		/// formats are set only for the 115 Ω, 460 Ω and 500 kΩ ranges, so other ranges and
		/// Undefined units keep the previous strings.
		/// </summary>
		public void SetUnitFormats()
		{
			// displayed readings

			Thermometer thermometer = Thermometer;
			Units units = Units;
			switch (units)
			{
				case Units.Ohms:
					{
						switch (prtRange)
						{
							case PrtRange.Range115:
							case PrtRange.Range460:
								lastReadingFormat = "F5";
								loggedReadingFormat = "F6";
								meanFormat = "F6";
								sdFormat = "F6";
								break;
							case PrtRange.Range500K:
								lastReadingFormat = "F2";
								loggedReadingFormat = "F3";
								meanFormat = "F3";
								sdFormat = "F3";
								break;
						}
					}
					break;
				case Units.mV:
					{
						lastReadingFormat = "F4";
						loggedReadingFormat = "F5";
						meanFormat = "F5";
						sdFormat = "F5";
					}
					break;
				case Units.mA:
					{
						lastReadingFormat = "F3";
						loggedReadingFormat = "F3";
						meanFormat = "F4";
						sdFormat = "F4";
					}
					break;
				case Units.K:
				case Units.C:
				case Units.F:
					{
						// Thermocouple temperatures are shown with two fewer decimals than other
						// thermometers, for example "F2" instead of "F4".
						if (!IsThermocouple)
						{
							lastReadingFormat = "F4";
							meanFormat = "F5";
							sdFormat = "F5";
						}
						else
						{
							lastReadingFormat = "F2";
							meanFormat = "F3";
							sdFormat = "F3";
						}
						loggedReadingFormat = "F4";
					}
					break;
			}

			// raw readings

			lastRawReadingFormat = lastReadingFormat;
			meanRawFormat = meanFormat;
			sdRawFormat = sdFormat;

			if ((this.units == Units.C) || (this.units == Units.K) || (this.units == Units.F))
			{
				if (thermometer != null)
				{
					Units rawUnits = thermometer.MeasurementUnits;
					switch (rawUnits)
					{
						case Units.Ohms:
							{
								switch (prtRange)
								{
									case PrtRange.Range115:
									case PrtRange.Range460:
										lastRawReadingFormat = "F5";
										meanRawFormat = "F6";
										sdRawFormat = "F6";
										break;
									case PrtRange.Range500K:
										lastRawReadingFormat = "F2";
										meanRawFormat = "F3";
										sdRawFormat = "F3";
										break;
								}
							}
							break;
						case Units.mV:
							{
								lastRawReadingFormat = "F4";
								meanRawFormat = "F5";
								sdRawFormat = "F5";
							}
							break;
						case Units.mA:
							{
								lastRawReadingFormat = "F3";
								meanRawFormat = "F4";
								sdRawFormat = "F4";
							}
							break;
					}
				}
			}
		}
		#endregion

		#region --- Overrides ---
		public override string ToString()
		{
			// Includes the thermometer only when its name resolves in the configuration; otherwise
			// it shows just the number, reading and units.
			if (thermometerName != null)
			{
				Thermometer thermometer = Thermometer;
				if (thermometer != null)
				{
					return string.Format("Channel {0}: {1} {2} ({3})", ChannelNumber, LastReadingText, units, thermometer);
				}
			}
		
			return string.Format("Channel {0}: {1} {2}", ChannelNumber, LastReadingText, units);
		}
        #endregion

		#region --- MetrologyFormat Methods ---

		/// <summary>
		/// Splits a formatted number into groups of three digits with spaces, working outward from
		/// the decimal point. "1234.56789" becomes "1 234.567 89", and "-1234.5" becomes "-1
		/// 234.5". Only '.' counts as the decimal point; with no '.', the whole string is treated
		/// as the integer part.
		/// </summary>
		public static string ToMetrologyFormat(string valueStr)
		{
			int decimalIndex = valueStr.IndexOf('.');
			if (decimalIndex == -1)
			{
				decimalIndex = valueStr.Length;
			}

			StringBuilder stringBuilder = new StringBuilder();

			int head, tail, leadingSpaceCount;

			if (decimalIndex > 3)
			{
				head = 0;

				if (valueStr[0] == '-')
				{
					head = 1;
					stringBuilder.Append("-");
				}

				// Size of the first integer group. For "1234.5", 4 digits mod 3 gives 1, so "1" is
				// emitted before the three digits next to the point.
				leadingSpaceCount = (decimalIndex - head) % 3;
				if (leadingSpaceCount == 0)
				{
					leadingSpaceCount = 3;
				}

				tail = leadingSpaceCount + head - 1;

				// Emits the whole integer groups to the left of the last three integer digits,
				// each followed by a space.
				while (head < decimalIndex - 3)
				{
					int lengthSub3 = tail - head + 1;
					if (lengthSub3 == 0)
					{
						break;
					}

					stringBuilder.Append(valueStr.Substring(head, lengthSub3));
					stringBuilder.Append(" ");
					head += lengthSub3;
					tail += 3;
				}
			}
			// 3rd head is to the left of decimal center (i.e. 3rd digit left of decimal point)
			head = Math.Max(0, decimalIndex - 3);

			// 3rd tail is to the right of decimal center (i.e. 3rd digit right of decimal point)
			tail = Math.Min(valueStr.Length - 1, decimalIndex + 3);

			// Emits up to three digits on each side of the decimal point as one block, for example
			// "234.567".
			stringBuilder.Append(valueStr.Substring(head, tail - head + 1));
			if (tail < valueStr.Length - 1)
			{
				head = tail + 1;
				tail = Math.Min(valueStr.Length - 1, head + 3);
				// Emits the remaining fraction digits in groups of three, each preceded by a
				// space; the last group may be shorter.
				while (head < valueStr.Length)
				{
					stringBuilder.Append(" ");
					stringBuilder.Append(valueStr.Substring(head, tail - head + 1));
					head += 3;
					tail += 3;
					tail = Math.Min(valueStr.Length - 1, tail);
				}
			}

			string result = stringBuilder.ToString();
			result = result.Replace("- -", "-");
			return result.Replace("--", "-");
		}
		#endregion

		#region --- Other Private Methods ---
		/// <summary>
		/// Gets a channel number based on an internal channel index, and Configuration channel definitions
		/// </summary>
		/// <param name="index">Internal channel index</param>
		/// <returns>External channel number</returns>
		private static int ToChannelNumber(int index)
		{
			// The three built-in channels, indexes 0–2, become numbers 1–3.
			if (index < 3)
			{
				return index + 1;
			}

			foreach (MilliScanner scanner in Configuration.Instance.MilliScanners)
			{
				// The first scanner whose index range ends past the given index is used, so
				// scanners must be listed in ascending index order. For example, a scanner
				// starting at index 3 with 8 channels and first number 11 maps index 5 to 13.
				if (index < scanner.StartChannelIndex + scanner.ChannelCount)
				{
					return scanner.StartChannelNumber + (index - scanner.StartChannelIndex);
				}
			}

			// Fallback when no scanner covers the index. For example, with 2 scanners, index 20
			// gives 10 * 3 + 1 + 20 = 51.
			return 10 * (Configuration.Instance.MilliScanners.Count + 1) + 1 + index;
		}
		#endregion
	}
}
