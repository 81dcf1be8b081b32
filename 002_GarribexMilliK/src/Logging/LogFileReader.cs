/*
 * Reads a comma-separated log file into a LogDataHolder. ReadFile scans header rows by their first
 * field until the "Elapsed Time/s" column row, then turns each later row into a LogDataEntry. The
 * "Enabled" row has to come before the Range, Units and Type rows, because those rows are only
 * captured once the flags exist and are sized by the channel count. Each failure returns null with
 * a message in errorDescription, and exceptions are caught and reported the same way.
 */
using Garribex.MilliK.Instrument;
using System;
using System.IO;
using System.Linq;

namespace Garribex.MilliK.Logging
{
	public static class LogFileReader
	{
		/// <summary>
		/// On success errorDescription is left as the empty string set by GetStartTime.
		/// </summary>
		public static LogDataHolder ReadFile(string filePath, out string errorDescription)
		{
			try
			{
				// Check if the csv file exists first.
				if(!File.Exists(filePath))
				{
					errorDescription = "The specified file does not exist.";
					return null;
				}

				using(FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				using(StreamReader fileReader = new StreamReader(fileStream))
				{
					// Extract the details from the header.
					string[] fields = null;
					bool[] enabledFlags = null;
					string[] units = null;
					string[] ranges = null;
					string[] types = null;
					string startDateText = null;
					string startTimeText = null;
					while(!fileReader.EndOfStream)
					{
						string line = fileReader.ReadLine();
						fields = line.Split(',');
						if(fields[0] == "Enabled")
						{
							enabledFlags = GetEnabledFlags(fields, out errorDescription);
							if(enabledFlags == null)
								return null;
						}
						else if(fields[0] == "Range" && enabledFlags != null)
						{
							ranges = new string[enabledFlags.Length];
							// Channel values are right-aligned in their row; for example, a Range
							// row of 6 fields with 4 channels gives offset 2, so fields[2..5] fill
							// ranges[0..3].
							int offset = fields.Length - ranges.Length;
							for(int index = offset; index < fields.Length; index++)
								ranges[index - offset] = fields[index];
						}
						else if(fields[0] == "Units" && enabledFlags != null)
						{
							units = new string[enabledFlags.Length];
							int offset = fields.Length - units.Length;
							for(int index = offset; index < fields.Length; index++)
								units[index - offset] = fields[index];
						}
						else if(fields[0] == "Type" && enabledFlags != null)
						{
							types = new string[enabledFlags.Length];
							int offset = fields.Length - types.Length;
							for(int index = offset; index < fields.Length; index++)
								types[index - offset] = fields[index];
						}
						else if(fields[0] == "Start Date")
							startDateText = fields[1];
						else if(fields[0] == "Start Time")
							startTimeText = fields[1];
						else if(fields[0] == "Elapsed Time/s")
							break;
					}

					// Check if the end of the file is reached.
					if(fileReader.EndOfStream)
					{
						// Reaching the end here means either no "Elapsed Time/s" row was found or
						// no rows follow it.
						errorDescription = "The file contains no data.";
						return null;
					}

					// Check that all parameters have been successfully read.
					if(fields == null || enabledFlags == null || ranges == null || units == null || types == null)
					{
						errorDescription = "The file has an unrecognised format.";
						return null;
					}

					// Extract the start time.
					DateTime startTime = GetStartTime(startTimeText, startDateText, out errorDescription);
					// DateTime.MinValue is the failure value from GetStartTime, which has already
					// set errorDescription.
					if(startTime == DateTime.MinValue)
						return null;

					// Check if the file contains the date and time column and setpoint data.
					bool containsDateAndTime = fields[1] == "Date and Time";
					bool containsSetpointData = fields.Length > 2 && fields[1] == "Setpoint Temperature/°C";

					// Extract the channel descriptions, units and decimal places.
					int leaderElementCount = 1 + (containsDateAndTime ? 1 : 0) + (containsSetpointData ? 4 : 0);
					// The leader columns are elapsed time, then optionally date and time, then
					// optionally four setpoint columns; with only date and time, a 6-field header
					// leaves 4 channel columns.
					int totalElementCount = fields.Length - leaderElementCount;
					string[] descriptions = new string[enabledFlags.Count(e => e)];
					string[] unitCollection = new string[enabledFlags.Count(e => e)];
					int[] decimalPlacesCollection = new int[enabledFlags.Count(e => e)];
					int enabledIndex = 0;
					// Channel columns are indexed in step with enabledFlags, units, ranges and
					// types, and only enabled channels are packed into consecutive slots.
					for(int index = 0; index < totalElementCount; index++)
						if(enabledFlags[index])
						{
							descriptions[enabledIndex] = fields[index + leaderElementCount];
							unitCollection[enabledIndex] = units[index];
							decimalPlacesCollection[enabledIndex++] = GetDecimalPlaces(ranges[index], units[index], types[index]);
						}

					LogDataHolder dataHolder = new LogDataHolder(descriptions, unitCollection, decimalPlacesCollection);

					// Only the first non-empty data row is checked for being entirely blank.
					bool linePastFirst = true;
					while(!fileReader.EndOfStream)
					{
						string line = fileReader.ReadLine();

						if(string.IsNullOrEmpty(line))
							continue;

						fields = line.Split(',');

						if(linePastFirst)
						{
							// Check that the file contains data values.
							bool isFileEmpty = true;
							foreach(string field in fields)
								if(!string.IsNullOrEmpty(field))
								{
									isFileEmpty = false;
									break;
								}
							if(isFileEmpty)
							{
								errorDescription = "The file contains no data.";
								return null;
							}
							linePastFirst = false;
						}

						// Extract the date, setpoint temperature and measurements.
						double elapsedTime = double.Parse(fields[0]);
						// Absolute time is the header start time plus the elapsed seconds in the
						// first column.
						DateTime time = startTime + TimeSpan.FromSeconds(elapsedTime);
						double[] measurements = new double[descriptions.Length];
						enabledIndex = 0;
						for(int index = leaderElementCount; index < fields.Length; index++)
							if(enabledFlags[index - leaderElementCount])
								measurements[enabledIndex++] = string.IsNullOrEmpty(fields[index]) ? double.NaN : double.Parse(fields[index]);

						dataHolder.Add(new LogDataEntry(elapsedTime, time, measurements));
					}


					// Calculate runs once, after every entry has been added.
					dataHolder.Calculate();
					return dataHolder;
				}
			}
			catch(Exception exception)
			{
				errorDescription = exception.Message;
				return null;
			}
		}

		private static bool[] GetEnabledFlags(string[] fields, out string errorDescription)
		{
			errorDescription = string.Empty;

			// Find out how many channels are in the log.
			int channelCount = 0;
			// The first non-empty field after the label starts the channels; for
			// "Enabled,,Yes,No,Yes" it is index 2, so channelCount is 3.
			for(int index = 1; index < fields.Length; index++)
			{
				if(!string.IsNullOrEmpty(fields[index]))
				{
					channelCount = fields.Length - index;
					break;
				}
			}
			if(channelCount == 0)
			{
				errorDescription = "Unable to parse the channel enabled flags.";
				return null;
			}

			bool[] enabledFlags = new bool[channelCount];
			int offset = fields.Length - channelCount;
			for(int index = offset; index < fields.Length; index++)
				enabledFlags[index - offset] = fields[index] == "Yes";

			return enabledFlags;
		}

		private static DateTime GetStartTime(string startTimeText, string startDateText, out string errorDescription)
		{
			// Parse the specified start time.
			errorDescription = string.Empty;
			if(startDateText == null || startTimeText == null)
			{
				errorDescription = "Unable to extract the start time.";
				return DateTime.MinValue;
			}

			string[] timeFields = startTimeText.Split(':');
			string[] dateFields = startDateText.Split('/');

			// The time must split into three parts on ':' and the date into three parts on '/',
			// otherwise parsing fails.
			if(timeFields.Length != 3 || dateFields.Length != 3)
			{
				errorDescription = "Unable to parse the start time.";
				return DateTime.MinValue;
			}

			// Extract the individual time components.
			int hour = int.Parse(timeFields[0]);
			int minute = int.Parse(timeFields[1]);
			int second = int.Parse(timeFields[2]);

			int day = int.Parse(dateFields[0]);
			int month = int.Parse(dateFields[1]);
			int year = int.Parse(dateFields[2]);

			// Determine the date format, which could be either dd/mm/yyyy or mm/dd/yyyy
			// This can only be determined from the text if the second number is greater than 12.
			if(month > 12 || Configuration.Instance.DateFormat == "MM/dd/yyyy")
			{
				// "03/25/2024" first reads day 3 and month 25; because 25 > 12, the swap gives
				// month 3 and day 25.
				int temp = month;
				month = day;
				day = temp;
			}

			// An out-of-range component makes the DateTime constructor throw, and ReadFile's catch
			// reports that as the error.
			return new DateTime(year, month, day, hour, minute, second);
		}

		private static int GetDecimalPlaces(string range, string units, string type)
		{
			const int TemperatureDecimalPlaces = 2;

			// If the unit is for resistance, the decimal places will vary for the different ranges.
			switch(units)
			{
				// Resistance readings use 5 places, except on the 500kΩ range, which uses the
				// temperature precision.
				case "Ω":
					if(range == "500kΩ")
						return TemperatureDecimalPlaces;
					else
						return 5;
				case "mV":
					return 4;
				case "mA":
					return 3;
			}
			// Units not matched above fall back on the channel type: thermocouples get 2 places
			// and everything else gets 4.
			if(type == "Thermocouple")
				return TemperatureDecimalPlaces;
			else
				return 4;
		}
	}
}
