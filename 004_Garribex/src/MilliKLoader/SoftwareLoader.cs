/*
 * Checks the external device for a newer main executable with matching control and Modbus
 * libraries, copies them over the installed ones while keeping backups, and can start the
 * installed program or force a device reset. UpdateAvailable must run before UpdateVersion,
 * UpdateDate or UpdateMilliK, because it is what records the update file path and version they
 * use. The install folder is the folder of the running assembly, and file versions are read
 * through NativeFile.GetFileVersion.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Garribex.MilliKControls;

namespace Garribex.MilliKLoader
{
    public class SoftwareLoader {
        /// <summary>
        /// This is a default only; the constructor replaces it with the running assembly's folder.
        /// </summary>
        private String milliKFolder = "\\Program Files\\MilliK";
        private String externalFolder = "\\Hard Disk";
        /// <summary>
        /// Null until UpdateAvailable finds MilliK.exe on the device.
        /// </summary>
        private String updateFile;

        private Version updateVersion = new Version(0, 0);

        /// <summary>
        /// Flags passed to SetSystemPowerState in RebootMilliK to request a forced reset.
        /// </summary>
        private const int POWER_FORCE = 0x00001000;
        private const int POWER_STATE_RESET = 0x00800000;
        [DllImport("coredll.dll")]
        static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

        public SoftwareLoader() {
            milliKFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public String MilliKFolder {
            get { return milliKFolder; }
            set { milliKFolder = value; }
        }

        public String ExternalFolder {
            get { return externalFolder; }
            set { externalFolder = value; }
        }

        public UpdateStatus UpdateAvailable {
            get {
                try {
                    if (!Directory.Exists(externalFolder)) 
                        return UpdateStatus.NoDevice;

                    // Check the version
                    Version version, oldVersion = CurrentVersion;
                    // Without an installed executable the check stops here, reported as
                    // NoUpdateOnDevice.
                    if (CurrentVersion == null)
                        return UpdateStatus.NoUpdateOnDevice;
                    String[] files;
                    try {
                        files = Directory.GetFiles(externalFolder, "MilliK.exe");
                        if (files.Length == 0)
                            return UpdateStatus.NoUpdateOnDevice;
                    }
                    catch {
                        return UpdateStatus.NoUpdateOnDevice;
                    }
                    // Both fields are set before the null check, so a later UpdateVersion or
                    // UpdateMilliK uses this file even when the result is not UpdateAvailable.
                    updateVersion = GetVersion(files[0]);
                    updateFile = files[0];
                    if (updateVersion == null)
                        return UpdateStatus.NoUpdateOnDevice;
                    if (updateVersion <= oldVersion)
                        return UpdateStatus.NoNewerUpdateOnDevice;

                    try {
                        files = Directory.GetFiles(externalFolder, "MilliKControls.dll");
                        if (files.Length == 0)
                            return UpdateStatus.NoLibraries;
                    }
                    catch {
                        return UpdateStatus.NoLibraries;
                    }
                    version = GetVersion(files[0]);
                    if (version.Major != updateVersion.Major || version.Minor != updateVersion.Minor || version.Build != updateVersion.Build)
                        return UpdateStatus.IncorrectLibraryVersions;

                    try {
                        files = Directory.GetFiles(externalFolder, "MilliKModbus.dll");
                        if (files.Length == 0)
                            return UpdateStatus.NoLibraries;
                    }
                    catch {
                        return UpdateStatus.NoLibraries;
                    }
                    version = GetVersion(files[0]);
                    if (version.Major != updateVersion.Major || version.Minor != updateVersion.Minor || version.Build != updateVersion.Build)
                        return UpdateStatus.IncorrectLibraryVersions;

                    return UpdateStatus.UpdateAvailable;
                } catch {
                    return UpdateStatus.NoUpdateOnDevice;
                }
            }
        }

        public Version CurrentVersion {
            get {
                String filename = milliKFolder + "\\MilliK.exe";
                if (!File.Exists(filename))
                    return null;
                return NativeFile.GetFileVersion(filename);
            }
        }

        /// <summary>
        /// Last write time of the installed executable, or the current time if it is absent.
        /// </summary>
        public DateTime CurrentDate {
            get {
                String filename = milliKFolder + "\\MilliK.exe";
                if(!File.Exists(filename))
                    return DateTime.Now;
                FileInfo file = new FileInfo(filename);
                return file.LastWriteTime;
            }
        }

        public Version UpdateVersion {
            get { return updateVersion; }
        }

        public DateTime UpdateDate {
            get {
                // Before UpdateAvailable has set updateFile, this is File.Exists(null), which is
                // false, so the current time is returned.
                if(!File.Exists(updateFile))
                    return DateTime.Now;
                FileInfo file = new FileInfo(updateFile);
                return file.LastWriteTime;
            }
        }

        public void LaunchMilliK() {
            String filename = Path.Combine(milliKFolder, "MilliK.exe");
            // A missing executable is reported with its full path, and nothing is started.
            if (!File.Exists(filename)) {
                WarningDialog.Show(String.Format(tr("Unable to launch milliK") + "\n" + tr("Unable to find {0}"), filename), tr("Launch Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                return;
            }
            try {
                // Starts the program without waiting for it to finish.
                Process.Start(filename, "");
            } catch {
                WarningDialog.Show(tr("Unable to launch milliK"), tr("Launch Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
            }
        }

        public void RebootMilliK() {
            // Declared from coredll.dll; with POWER_STATE_RESET and POWER_FORCE it requests a
            // forced reset of the unit.
            SetSystemPowerState(null, POWER_STATE_RESET, POWER_FORCE);
        }

        /// <summary>
        /// Replaces the executable and then each library present on the device; each replacement
        /// deletes the old .bak, moves the installed file to .bak and copies the new file in.
        /// </summary>
        public void UpdateMilliK() {
            // milliK
            String src = updateFile;
            String dest = milliKFolder + "\\MilliK.exe";
            String bak = milliKFolder + "\\MilliK.bak";
            try {
                // File.Delete does not throw for a missing backup, so a first update works;
                // File.Move throws if the installed file is missing, which lands in the catch.
                File.Delete(bak);
                File.Move(dest, bak);
                File.Copy(src, dest, true);
            } catch {
                // The backup is moved back only when the copy left no file in place, which
                // restores the old executable.
                if (!File.Exists(dest) && File.Exists(bak)) {
                    try { File.Move(bak, dest); } catch { }
                }
                WarningDialog.Show(tr("Unable to update milliK"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                // A failure on the executable stops here and leaves the libraries untouched;
                // library failures below only warn, and the next step still runs.
                return;
            }
            src = externalFolder + "\\MilliKControls.dll";
            dest = milliKFolder + "\\MilliKControls.dll";
            bak = milliKFolder + "\\MilliKControls.bak";
            // Libraries are copied only when they are present on the device.
            if(File.Exists(src)) {
                try {
                    File.Delete(bak);
                    File.Move(dest, bak);
                    File.Copy(src, dest, true);
                } catch {
                    if (!File.Exists(dest) && File.Exists(bak)) {
                        try { File.Move(bak, dest); } catch { }
                    }
                    WarningDialog.Show(tr("Unable to update milliK control library"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                }
            }
            src = externalFolder + "\\MilliKModbus.dll";
            dest = milliKFolder + "\\MilliKModbus.dll";
            bak = milliKFolder + "\\MilliKModbus.bak";
            if (File.Exists(src)) {
                try {
                    File.Delete(bak);
                    File.Move(dest, bak);
                    File.Copy(src, dest, true);
                } catch {
                    if (!File.Exists(dest) && File.Exists(bak)) {
                        try { File.Move(bak, dest); } catch { }
                    }
                    WarningDialog.Show(tr("Unable to update milliK Modbus library"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                }
            }
        }

        /// <summary>
        /// Null for a missing file; otherwise the result of NativeFile.GetFileVersion.
        /// </summary>
        private static Version GetVersion(String fileName) {
            if (!File.Exists(fileName))
                return null;

            return NativeFile.GetFileVersion(fileName);
        }

        private static String tr(String key) {
            return Localisation.Instance[key];
        }
    }
}
