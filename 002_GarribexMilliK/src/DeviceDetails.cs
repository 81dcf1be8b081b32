/*
 * Builds the folder and file paths the application uses on the device. Each access re-checks which
 * card folder exists, and the configuration, calibration, log and password paths are all derived
 * from that choice. The thermometer backup goes to the fixed removable folder, whose presence is
 * tested on demand.
 */
using System.IO;
using System.Reflection;

namespace Garribex.MilliK
{
  public static class DeviceDetails
  {
    public static string MilliKFolder
    {
      get
      {
        if (Directory.Exists("\\SD Card2"))
          return "\\SD Card2";
        else
          return "\\SD Card";
      }
    }

    public static string USBFolder
    {
      get { return "\\Hard Disk"; }
    }

    public static string ConfigurationPath
    {
      get { return string.Format("{0}\\milliK.xml", DeviceDetails.MilliKFolder); }
    }

    public static string ConfigurationBackupPath
    {
      get { return string.Format("{0}\\milliK.bak", DeviceDetails.MilliKFolder); }
    }

    public static string ThermometerBackupPath
    {
      get { return string.Format("{0}\\milliK_Thermometers.xml", DeviceDetails.USBFolder); }
    }

    public static string ApplicationFolder
    {
      get
      {
        // Resolves to the directory of the running assembly, so it follows wherever the executable
        // was started from.
        string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        return folder;
      }
    }

    public static string CalibrationFilePath
    {
      get { return string.Format("{0}\\CalibrationFile.txt", DeviceDetails.MilliKFolder); }
    }

    public static string LogFileFolder
    {
      get { return string.Format("{0}\\Log", DeviceDetails.MilliKFolder); }
    }

    public static string PasswordPath
    {
      get { return string.Format("{0}\\passwords.xml", DeviceDetails.MilliKFolder); }
    }

    public static bool IsUSBPresent
    {
      get { return Directory.Exists(USBFolder); }
    }
  }
}
