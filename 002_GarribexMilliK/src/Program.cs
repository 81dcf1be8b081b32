/*
 * Entry point that prepares the device's file system and then runs MainForm as the main window. It
 * hooks the unhandled-exception event, turns off calibration-bath emulation, creates the log
 * folder and copies Symbol.ttf into \Windows\Fonts from the application folder if it is absent.
 * Each step sits in its own try block, so a failure in one does not stop the later steps.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Garribex.MilliK.Forms;


namespace Garribex.MilliK
{
    internal static class Program
    {

       [MTAThread]
       private static void Main()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
            
            // Set before MainForm is constructed.
            MilliKModbus.CalibrationBath.Emulated = false;

            //ensure the log file folder exists
            try
            {
                if (!Directory.Exists(DeviceDetails.LogFileFolder))
                {
                    Directory.CreateDirectory(DeviceDetails.LogFileFolder);
                }
            }
            catch
            {
            }

            //copy the symbol font across to the font folder if it is not there already
            try
            {
                // Copied only when the target is missing and the source exists, so an installed
                // copy is never replaced.
                if (!File.Exists("\\Windows\\Fonts\\Symbol.ttf"))
                {
                    string symbolFontPath = Path.Combine(DeviceDetails.ApplicationFolder, "Symbol.ttf");
                    if (File.Exists(symbolFontPath))
                    {
                        File.Copy(symbolFontPath, "\\Windows\\Fonts\\Symbol.ttf");
                    }
                }
            }
            catch
            {
            }

            try
            {
                MainForm form = new MainForm();
                // Blocks until the main form closes. An exception escaping the message loop is
                // caught, so Main returns normally.
                Application.Run(form);
            }
            catch(Exception)
            {
            }

         
        }
        
        static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = (Exception)e.ExceptionObject;
        }
    }
}
