/*
 * Checks an external storage folder for a newer MeasurementSystem library and installs it over the
 * local copy. Reading UpdateAvailable compares the installed file's version with the first
 * matching file on the external folder, and records that file's path and version in fields.
 * UpdateFirmware, UpdateDate and UpdateVersion read those fields, so UpdateAvailable must be read
 * first. Installation keeps the previous library as a .bak file and moves it back if copying
 * fails.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using Garribex.MilliKControls;

namespace Garribex.MilliKLoader
{
    /// <summary>
    /// Result of the UpdateAvailable check; UpdateAvailableFileSize means the versions are equal
    /// but the external file is larger.
    /// </summary>
    public enum UpdateStatus
    {
        NoDevice = 0,
        NoUpdateOnDevice = 1,
        NoNewerUpdateOnDevice = 2,
        NoLibraries = 3,
        IncorrectLibraryVersions = 4,
        UpdateAvailable = 5,
        UpdateAvailableFileSize = 6
    }

    public class FirmwareLoader
    {
        public FirmwareLoader()
        {
            // Replaces the field's default path with the running assembly's folder, so the
            // installed library is looked for next to this program.
            milliKFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private string updateFile;
        private string milliKFolder = "\\Program Files\\MilliK";
        private string externalFolder = "\\Hard Disk";

        /// <summary>
        /// Stays 0.0 until UpdateAvailable reads an update file's version.
        /// </summary>
        private Version updateVersion = new Version(0, 0);

        public string MilliKFolder { get { return milliKFolder; } set { milliKFolder = value; } }
        public string ExternalFolder { get { return externalFolder; } set { externalFolder = value; } }

        public UpdateStatus UpdateAvailable
        {
            get
            {
                // Any exception in the checks below is reported as NoUpdateOnDevice instead of
                // being thrown.
                try
                {
                    // Is there an external device?
                    if (!Directory.Exists(externalFolder))
                        return UpdateStatus.NoDevice;

                    // Read the version and exit if not found.
                    Version serialVersion = CurrentVersion;
                    if (serialVersion == null)
                        return UpdateStatus.NoUpdateOnDevice;

                    // Is there an external folder and an update file on it?
                    string[] mil = null;
                    try
                    {
                        // When several files fit the pattern only the first is used, in whatever
                        // order GetFiles returns them.
                        mil = Directory.GetFiles(externalFolder, "MeasurementSystem*.dll");
                        if (mil.Length == 0)
                            return UpdateStatus.NoUpdateOnDevice;
                    }
                    catch
                    {
                        return UpdateStatus.NoUpdateOnDevice;
                    }

                    // Get the version.
                    updateVersion = GetVersion(mil[0]);
                    // Both fields are set before the version checks, so they keep this file even
                    // when it is then rejected as older.
                    updateFile = mil[0];

                    // No valid update file.
                    if (updateVersion == null)
                        return UpdateStatus.NoUpdateOnDevice;

                    // Older versions of the firmware are not valid.
                    if (updateVersion < serialVersion)
                        return UpdateStatus.NoNewerUpdateOnDevice;

                    // If they are the same version, then identify which one has the greater file size.
                    if (updateVersion == serialVersion)
                    {
                        // Equal versions fall back to size: both 2.1, installed 100000 bytes and
                        // update 120000 bytes gives UpdateAvailableFileSize; an equal or smaller
                        // update gives NoNewerUpdateOnDevice.
                        long currentSize = new FileInfo(MilliKFolder + "\\MeasurementSystem.dll").Length;
                        long updateSize = new FileInfo(mil[0]).Length;

                        return (updateSize > currentSize) ? UpdateStatus.UpdateAvailableFileSize : UpdateStatus.NoNewerUpdateOnDevice;
                    }

                    // Newer update is available.
                    return UpdateStatus.UpdateAvailable;
                }
                catch
                {
                    return UpdateStatus.NoUpdateOnDevice;
                }
            }
        }

        public Version CurrentVersion
        {
            get
            {
                string currentFile = MilliKFolder + "\\MeasurementSystem.dll";
                // A null result here makes UpdateAvailable report NoUpdateOnDevice.
                if (!File.Exists(currentFile)) return null;

                return NativeFile.GetFileVersion(currentFile);
            }
        }

        public DateTime CurrentDate
        {
            get
            {
                string currentFile = MilliKFolder + "\\MeasurementSystem.dll";
                // A missing library reports the current time instead of a file date.
                if (!File.Exists(currentFile)) return DateTime.Now;

                FileInfo fi = new FileInfo(currentFile);
                return fi.LastWriteTime;
            }
        }

        public Version UpdateVersion
        {
            get
            {
                return updateVersion;
            }
        }

        public DateTime UpdateDate
        {
            get
            {
                // Also covers updateFile still being null before UpdateAvailable has run, since
                // File.Exists returns false for null.
                if (!File.Exists(updateFile)) return DateTime.Now;
                FileInfo fi = new FileInfo(updateFile);
                return fi.LastWriteTime;
            }
        }

        public void UpdateFirmware()
        {
            string updateFileName = updateFile;
            string currentFileName = MilliKFolder + "\\MeasurementSystem.dll";
            string backupFileName = MilliKFolder + "\\MeasurementSystem.bak";

            // Copy the update file to the backup location.
            bool moved = false;
            try
            {
                // File.Delete does nothing when no backup exists; the installed library is then
                // renamed to .bak so a copy survives the overwrite.
                File.Delete(backupFileName);
                File.Move(currentFileName, backupFileName);
                moved = true;
                File.Copy(updateFileName, currentFileName, true);
            }
            catch
            {
                // Only after the original was moved is there anything to restore: the partial copy
                // is deleted and the .bak renamed back, ignoring errors during this restore.
                if (moved)
                {
                    try
                    {
                        File.Delete(currentFileName);
                        File.Move(backupFileName, currentFileName);
                    }
                    catch
                    {
                    }
                }
                // The failure is reported through the warning dialog instead of being rethrown.
                WarningDialog.Show(tr("Unable to update measurement system"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
            }
        }

        private static Version GetVersion(string fileName)
        {
            if (!File.Exists(fileName)) return null;
            return NativeFile.GetFileVersion(fileName);
        }

        #region Private

        /// <summary>
        /// Looks up the displayed text for a key in the shared Localisation instance.
        /// </summary>
        private static string tr(string key)
        {
            return Localisation.Instance[key];
        }

        #endregion
    }
}
