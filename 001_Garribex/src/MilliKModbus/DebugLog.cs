using System;
using System.IO;


namespace MilliKModbus
{

	/// <summary>Severity: Error, Warning, Information</summary>
	public enum Severity
	{
		/// <summary>Error</summary>
		Error,
		/// <summary>Warning</summary>
		Warning,
		/// <summary>Information</summary>
		Information
	};

	/// <summary>Class DebugLog</summary>
	public static class DebugLog
	{
		private static string MilliKFolder
		{
			get
			{
				// In static SD scenarios there are two card slots and therefore two locations that the software should check for the MilliK folder.
				return Directory.Exists(@"\SD Card2") ? @"\SD Card2" : @"\SD Card";
			}
		}

		private static string LogFolder
		{
			get
			{
				return String.Format(@"{0}\Log", MilliKFolder);
			}
		}

		/// <summary>
		/// Logs text to debug base
		/// </summary>
		/// <param name="severity">See Severity</param>
		/// <param name="text">Text to be logged</param>
		public static void Log(Severity severity, string text)
		{
			DateTime currentTime = DateTime.Now;

			// One file per day, for example DebugLog_20240115.log, so each entry goes to the file
			// of the day it was written.
			string fileName = String.Format("DebugLog_{0:yyyyMMdd}.log", currentTime);
			string fileFullName = Path.Combine(LogFolder, fileName);

			// FileMode Append, text is added at the end (file is created if needed)
			// FileAccess Write only
			using (FileStream fileStream = new FileStream(fileFullName, FileMode.Append, FileAccess.Write))
			{
				StreamWriter streamWriter = new StreamWriter(fileStream);

				// Tab-separated columns: timestamp, one-letter severity, text.
				streamWriter.WriteLine(String.Format("{0:dd/MM/yyyy HH:mm:ss}\t{1}\t{2}", currentTime, SeverityToText(severity), text));

				// At the moment we do flush every log line but if we start having stability problems due to file IO errors this is the first place to try.
				streamWriter.Flush();

				// This code is never reached if there is an exception as the file stream and stream writer are destroyed.
				streamWriter.Close();
			}
		}

		/// <summary>
		/// Returns string to represent the given severity in log file.
		/// </summary>
		/// <param name="severity">error, warning, information</param>
		/// <returns></returns>
		private static string SeverityToText(Severity severity)
		{
			switch (severity)
			{
				case Severity.Error:
					return "E";
				case Severity.Warning:
					return "W";
				case Severity.Information:
					return "I";
				default:
					return String.Empty;
			}
		}
	}
}
