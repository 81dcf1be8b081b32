using System;
using System.Reflection;
using System.IO;
using Garribex.MilliKControls;

namespace Garribex.MilliKLoader
{
    /// <summary>
    /// Installs a newer milliKStrings.txt, with its flag icons, from the external folder into
    /// milliKFolder.
    /// </summary>
    public class LanguageLoader
    {
        string updateFile;                              // file to update milliK_Strings from
        string milliKFolder = @"\Flashdrive";           // Location of current milliK_Strings
        string externalFolder = @"\Hard Disk";          // Windows Mobile USB Drive
        System.Version updateVersion = new Version(0, 0);
        string _defaultLanguage = "English";

        public LanguageLoader()
        {
            // The folder holding this assembly replaces the default set above.
            milliKFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Folder where MilliK DLL resides
        /// </summary>
        public string MilliKFolder
        {
            get { return milliKFolder; }
            set { milliKFolder = value; }
        }

        /// <summary>
        /// Folder where the externally mounted device (if attached) resides
        /// </summary>
        public string ExternalFolder
        {
            get { return externalFolder; }
            set { externalFolder = value; }
        }

        /// <summary>
        /// Returns whether there is an update milliKStrings.txt on the external device
        /// </summary>
        public UpdateStatus UpdateAvailable
        {
            // Counts as an update only when the external file's version is strictly greater than
            // the installed one. Also stores updateFile and updateVersion, which UpdateLanguage
            // and UpdateDate rely on, so read this first.
            get
            {
                try
                {
                    if (!Directory.Exists(externalFolder))
                    {
                        return UpdateStatus.NoDevice;
                    }

                    string[] files;
                    try
                    {
                        files = Directory.GetFiles(externalFolder, "milliKStrings.txt");
                        if (files.Length == 0)
                        {
                            return UpdateStatus.NoUpdateOnDevice;
                        }
                    }
                    catch
                    {
                        return UpdateStatus.NoUpdateOnDevice;
                    }
                    updateFile = files[0];
                    updateVersion = GetVersion(updateFile);
                    if (updateVersion == null)
                    {
                        return UpdateStatus.NoUpdateOnDevice;
                    }
                    if (updateVersion <= CurrentVersion)
                    {
                        return UpdateStatus.NoUpdateOnDevice;
                    }
                }
                catch
                {
                    return UpdateStatus.NoUpdateOnDevice;
                }
                return UpdateStatus.UpdateAvailable;
            }
        }

        /// <summary>
        /// Returns the current version of milliKStrings.txt
        /// </summary>
        public System.Version CurrentVersion
        {
            get
            {
                string currentFile = milliKFolder + "\\milliKStrings.txt";
                return GetVersion(currentFile);
            }
        }

        /// <summary>
        /// Returns the date of the current version of milliKStrings.txt
        /// </summary>
        public DateTime CurrentDate
        {
            get
            {
                string currentFile = milliKFolder + "\\milliKStrings.txt";
                if (!File.Exists(currentFile))
                {
                    // A missing file reports the current time rather than failing.
                    return DateTime.Now;
                }
                FileInfo fi = new FileInfo(currentFile);
                return fi.LastWriteTime;
            }
        }

        /// <summary>
        /// Returns the version of the update milliKStrings.txt
        /// </summary>
        public System.Version UpdateVersion
        {
            get
            {
                return updateVersion;
            }
        }

        /// <summary>
        /// Returns the date of the updated version of milliKStrings.txt
        /// </summary>
        public DateTime UpdateDate
        {
            get
            {
                if (!File.Exists(updateFile))
                {
                    return DateTime.Now;
                }
                FileInfo fi = new FileInfo(updateFile);
                return fi.LastWriteTime;
            }
        }

        /// <summary>
        /// Updates the current milliKStrings.txt file with the update file overwriting the old one.
        /// </summary>
        public void UpdateLanguage()
        {
            // The table, language file and flags are three independent steps. A failure shows a
            // dialog and the next step still runs.
            string sourceFile = updateFile;
            string destFile = milliKFolder + "\\milliKStrings.txt";
            string bakFile = milliKFolder + "\\milliKStrings.bak";
            bool backedUp = false;
            try
            {
                // Backup the current file, then copy over the new one.
                File.Delete(bakFile);
                if (File.Exists(destFile))
                {
                    File.Move(destFile, bakFile);
                    backedUp = true;
                }
                File.Copy(sourceFile, destFile, true);
            }
            catch
            {
                if (backedUp)
                {
                    try
                    {
                        // Put the previous table back in place.
                        File.Delete(destFile);
                        File.Move(bakFile, destFile);
                    }
                    catch
                    {
                    }
                }
                WarningDialog.Show(tr("Unable to update language"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
            }

            try
            {
                // Create the default language selection file if it doesn't exist
                if (!File.Exists(milliKFolder + "\\language.txt"))
                {
                    StreamWriter file = new StreamWriter(milliKFolder + "\\language.txt");
                    // Writes the default language name, which is then matched by name against the
                    // heading row.
                    file.Write(_defaultLanguage);
                    file.Close();
                }
            }
            catch
            {
                WarningDialog.Show(tr("Unable to set language"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
            }

            try
            {
                // Copy over the flags to the mainform directory
                if (!Directory.Exists(milliKFolder + @"\Flags"))
                {
                    Directory.CreateDirectory(milliKFolder + @"\Flags");
                }
                // Only .ico files from the device's Flags folder are copied, overwriting icons of
                // the same name.
                DirectoryInfo di = new DirectoryInfo(externalFolder + @"\Flags");
                foreach (FileInfo fi in di.GetFiles("*.ico"))
                {
                    File.Copy(fi.FullName, milliKFolder + @"\Flags\" + fi.Name, true);
                }
            }
            catch
            {
                WarningDialog.Show(tr("Unable to update flag icons"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
            }
        }

        /// <summary>
        /// Opens the file specified and parses the version.n.n.n line.  Returns null if the file doesn't exist
        /// </summary>
        /// <param name="fileName">milliKStrings.txt file name and path</param>
        /// <returns>The full version of milliKStrings.txt</returns>
        private static System.Version GetVersion(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            StreamReader sr = new StreamReader(fileName);
            string headerLine = sr.ReadLine();
            sr.Close();
            string[] versions = headerLine.Split('=')[1].Split('.');
            return new Version(Int32.Parse(versions[0]), Int32.Parse(versions[1]), Int32.Parse(versions[2]), Int32.Parse(versions[3]));
        }
        private static string tr(string key)
        {
            return Localisation.Instance[key];
        }
    }
}
