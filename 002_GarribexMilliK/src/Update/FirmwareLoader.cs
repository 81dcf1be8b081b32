using System;
using System.IO;
using System.Reflection;
using Garribex.MilliK;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;

namespace Garribex.MilliK.Update
{
    /// <summary>
    /// Class encapsulating handling of firmware updates
    /// </summary>
    public class FirmwareLoader
    {
        // don't declare thse read-only, we may reuse this class later on.
        private string updateFile;
        private string milliKFolder = @"\Program Files\MilliK";
        private string externalFolder = @"\Hard Disk";
        private Version updateVersion = new Version(0,0);

        /// <summary>
        /// Initializes an instance of FirmwareLoader
        /// </summary>
        public FirmwareLoader()
        {
            // The default folder is replaced at construction by the folder of the running
            // assembly.
            milliKFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Gets or sets the milliK folder
        /// </summary>
        public string MilliKFolder
        {
            get
            {
                return milliKFolder;
            }
            set
            {
                milliKFolder = value;
            }
        }

        /// <summary>
        /// Gets or sets the external folder
        /// </summary>
        public string ExternalFolder
        {
            get
            {
                return externalFolder;
            }
            set
            {
                externalFolder = value;
            }
        }

        /// <summary>
        /// Checks to see if an update file is available
        /// </summary>
        public UpdateStatus UpdateAvailable
        {
            // Checks in order: the external folder exists, the installed MeasurementSystem.dll
            // exists and has a version, a candidate file exists, then versions are compared. Any
            // exception reports NoUpdateOnDevice.
            get
            {
                try
                {
                    if (!Directory.Exists(externalFolder))
                        return UpdateStatus.NoDevice;

                    Version current = CurrentVersion;
                    if (current == null)
                        return UpdateStatus.NoUpdateOnDevice;

                    string[] fileList;
                    try
                    {
                        fileList = Directory.GetFiles(externalFolder, "MeasurementSystem*.dll");
                        if (fileList.Length==0)
                            return UpdateStatus.NoUpdateOnDevice;
                    }
                    catch
                    {
                        return UpdateStatus.NoUpdateOnDevice;
                    }

                    // Only the first match is used, and Directory.GetFiles guarantees no order.
                    // This getter also sets updateFile and updateVersion, which UpdateFirmware,
                    // UpdateDate and UpdateVersion rely on, so it must be read first.
                    updateVersion = GetVersion(fileList[0]);
                    updateFile = fileList[0];

                    if (updateVersion == null)
                        return UpdateStatus.NoUpdateOnDevice;

                    // An equal version counts as not newer, so the same version is never offered
                    // again.
                    if (updateVersion <= current)
                        return UpdateStatus.NoNewerUpdateOnDevice;

                    return UpdateStatus.UpdateAvailable;
                }
                catch
                {
                    return UpdateStatus.NoUpdateOnDevice;
                }
            }
        }

        /// <summary>
        /// Gets the current firmware version
        /// </summary>
        /// <returns></returns>
        public Version CurrentVersion
        {
            get
            {
                string measurementSystem = milliKFolder + "\\" + "MeasurementSystem.dll";
                if (!File.Exists(measurementSystem))
                    return null;
                return NativeFile.GetFileVersion(measurementSystem);
            }
        }

        /// <summary>
        /// Gets the date of the current firmware version
        /// </summary>
        /// <returns></returns>
        public DateTime CurrentDate
        {
            get
            {
                string measurementSystem = milliKFolder + "\\" + "MeasurementSystem.dll";
                // A missing firmware file reports the current time rather than failing.
                if (!File.Exists(measurementSystem))
                    return DateTime.Now;

                FileInfo info = new FileInfo(measurementSystem);
                return info.LastWriteTime;
            }
        }

         /// <summary>
        /// Gets the version of the update firmware
        /// </summary>
        public Version UpdateVersion
        {
            get
            {
                return updateVersion;
            }
        }

        /// <summary>
        /// Gets the date of the update firmware
        /// </summary>
        /// <returns></returns>
        public DateTime UpdateDate
        {
            get
            {
                // updateFile is null until UpdateAvailable sets it. File.Exists(null) returns
                // false, so the current time is returned then.
                if (!File.Exists(updateFile))
                    return DateTime.Now;

                FileInfo info = new FileInfo(updateFile);
                return info.LastWriteTime;
            }
        }

        /// <summary>
        /// Performs the firmware update
        /// </summary>
        public void UpdateFirmware()
        {
            string measurementSystemUpdate = updateFile;
            string measurementSystemMilliK = milliKFolder + "\\" + "MeasurementSystem.dll";
            string measurementSystemBack = milliKFolder + "\\" + "MeasurementSystem.bak";
            bool backedUp = false;
            try
            {
                // File.Delete does nothing when no backup exists. backedUp is set only after the
                // move, so rollback runs only when a backup really exists.
                File.Delete(measurementSystemBack);
                File.Move(measurementSystemMilliK, measurementSystemBack);
                backedUp = true;
                File.Copy(measurementSystemUpdate, measurementSystemMilliK, true);
            }
            catch
            {
                if (backedUp)
                {
                    try
                    {
                        // Removes any partly copied file and restores the backup. Errors here are
                        // ignored so the warning is still shown.
                        File.Delete(measurementSystemMilliK);
                        File.Move(measurementSystemBack, measurementSystemMilliK);
                    }
                    catch
                    {
                    }
                }
                WarningDialog.Show("Unable to update measurement system", "Update Error", WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
            }
        }

        /// <summary>
        /// Queries a file name for its version number
        /// </summary>
        /// <param name="fileName">Filename to query</param>
        /// <returns>The version number if the file exists, if not null</returns>
        private static Version GetVersion(string fileName)
        {
            // A missing file gives null, which UpdateAvailable reports as NoUpdateOnDevice.
            if (!File.Exists(fileName))
                return null;
            return NativeFile.GetFileVersion(fileName);
        }
    }
}
