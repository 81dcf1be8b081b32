/*
 * Detects and installs newer language tables by comparing a version row inside en-US.csv on the
 * external device with the installed copy under the engineering folder. UpdateAvailable must be
 * read first, because it is what stores the newer version that UpdateVersion later reports; until
 * then UpdateVersion is 0.0. UpdateLanguage then copies every CSV file across. Both folders are
 * drive-less paths and can be replaced through the properties before checking.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Garribex.MilliKControls;

namespace Garribex.MilliKLoader
{
    public class LanguageLoader {

        private String engineeringFolder = "\\Program Files\\MilliK\\Engineering";
        private String externalFolder = "\\Hard Disk\\Engineering";

        private Version updateVersion = new Version(0, 0);

        public LanguageLoader() {
        }

        public String EngineeringFolder {
            get { return engineeringFolder; }
            set { engineeringFolder = value; }
        }

        public String ExternalFolder {
            get { return externalFolder; }
            set { externalFolder = value; }
        }

        public UpdateStatus UpdateAvailable {
            get {
                try {
                    // A missing device folder is reported before any version is read.
                    if (!Directory.Exists(externalFolder)) 
                        return UpdateStatus.NoDevice;

                    // Check the version
                    Version oldVersion = CurrentVersion;
                    // With no installed version, 0.0 is used, so any readable version on the
                    // device counts as newer; for example, device 1.2.0 against nothing installed
                    // gives UpdateAvailable.
                    if (oldVersion == null)
                        oldVersion = new Version();

                    Version version = GetVersion(externalFolder);
                    if (version == null)
                        return UpdateStatus.NoUpdateOnDevice;
                    if (version <= oldVersion)
                        return UpdateStatus.NoNewerUpdateOnDevice;

                    // Stored only on success; the earlier returns leave the previous value in
                    // place.
                    updateVersion = version;
                    return UpdateStatus.UpdateAvailable;
                } catch(Exception e) {
                    // Any exception during the check is reported the same way as an absent update.
                    return UpdateStatus.NoUpdateOnDevice;
                }
            }
        }

        public Version CurrentVersion {
            get {
                return GetVersion(engineeringFolder);
            }
        }

        public DateTime CurrentDate {
            get {
                // The installed en-US.csv's last write time is used as the language date; the
                // current time is returned when that file is absent.
                String filename = engineeringFolder + "\\Languages\\en-US.csv";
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
                String filename = externalFolder + "\\Languages\\en-US.csv";
                if(!File.Exists(filename))
                    return DateTime.Now;
                FileInfo file = new FileInfo(filename);
                return file.LastWriteTime;
            }
        }

        public void UpdateLanguage() {
            try {
                // The destination folder is created first so that the copies below have somewhere
                // to go.
                if(!Directory.Exists(engineeringFolder + "\\Languages"))
                    Directory.CreateDirectory(engineeringFolder + "\\Languages");
                String[] languages = Directory.GetFiles(externalFolder + "\\Languages", "*.csv");
                foreach (String src in languages) {
                    String file = Path.GetFileName(src);
                    String dest = engineeringFolder + "\\Languages\\" + file;
                    // Existing files of the same name are overwritten; a failure partway leaves
                    // the files copied so far in place and shows one warning.
                    File.Copy(src, dest, true);
                }
            } catch {
                WarningDialog.Show(tr("Unable to update milliK languages"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
            }
        }

        private static Version GetVersion(String folder) {
            String filename = folder + "\\Languages\\en-US.csv";
            if (!File.Exists(filename))
                return null;

            try {
                using (StreamReader reader = File.OpenText(filename)) {
                    for (int i = 0; i < 20; i++) {    // Somewhere in the first 20 lines
                        String line = reader.ReadLine();
                        String[] fields = line.Split(',');
                        if (fields.Length < 2)
                            continue;
                        if (fields[0] != "_Version_")
                            continue;
                        String[] parts = fields[1].Split('.');
                        // Fewer than three dot parts, such as "1.4", stop the scan and yield null.
                        if (parts.Length < 3)
                            break;
                        return new Version(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
                    }
                };
            } catch {
            }
            // Reached when no row matched or a number failed to parse, or when the file ends
            // before a match, because the null line from ReadLine makes Split throw into the empty
            // catch.
            return null;
        }

        private static String tr(String key) {
            return Localisation.Instance[key];
        }

    }
}
