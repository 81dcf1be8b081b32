/*
 * Tests the update checks and the installer against scratch folders in the temp path. Versioned
 * writes real assemblies that carry version resources, and Strings writes a language file, so
 * NativeFile and the loaders read versions from actual files. The theories compare the
 * UpdateAvailable status of the instrument's Update loaders and of the separate MilliKLoader
 * loaders by its name as a string. One test runs the loader form from OnLoad through OnYes, then
 * checks the installed files, their .bak copies and the reboot record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Garribex.MilliKControls;
using Xunit;
using LoaderForm = Garribex.MilliKLoader.MainForm;

namespace Garribex.MilliK.Tests
{
    public class UpdateTests
    {
        /// <summary>
        /// The three software files; each test gives all three a version.
        /// </summary>
        static readonly string[] Software = { "MilliK.exe", "MilliKControls.dll", "MilliKModbus.dll" };

        [Fact]
        public void FileVersionIsReadFromABuiltAssemblyAndIsNullWithoutOne()
        {
            string plain = Path.GetTempFileName();
            try
            {
                Assert.Equal(new Version(1, 0, 0, 0), NativeFile.GetFileVersion(typeof(SerialInterface).Assembly.Location));
                Assert.Null(NativeFile.GetFileVersion(plain));
                Assert.Null(NativeFile.GetFileVersion(plain + ".missing"));
            }
            finally
            {
                File.Delete(plain);
            }
        }

        [Fact]
        public void LoaderListsTheThreeUpdatesAndYesInstallsThemWithBakCopiesAndReboots()
        {
            // program stands for the instrument's folder and usb for the stick; each file set
            // below is older in program than on usb.
            string program = Folder(), usb = Folder(), log = Path.Combine(program, "power.log");
            foreach (string name in Software)
            {
                Versioned(program, name, "1.0.0.0");
                Versioned(usb, name, "1.1.0.0");
            }
            Versioned(program, "MeasurementSystem.dll", "3.0.0.0");
            Versioned(usb, "MeasurementSystem.dll", "4.0.0.0");
            Strings(program, "1.0.0.0");
            Strings(usb, "1.1.0.0");
            Directory.CreateDirectory(Path.Combine(usb, "Flags"));
            // The reboot at the end of the install is checked through this log, which must name
            // SetSystemPowerState.
            Environment.SetEnvironmentVariable("MILLIK_POWER_LOG", log);
            // OnYes ends on the modal reboot notice: press its OK once it is up, and count the dialogs.
            var dialogs = new List<string>();
            // A WinForms timer that ticks inside the modal loop of the reboot notice; each tick
            // closes the first WarningDialog it finds and records its title.
            var closer = new Timer { Interval = 200 };
            closer.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is WarningDialog)
                    {
                        dialogs.Add(open.Text);
                        open.Close();
                        break;
                    }
                }
            };
            try
            {
                using (var form = new LoaderForm())
                {
                    // All three loaders point at the scratch folders, so the install touches
                    // neither the real program folder nor a real stick.
                    foreach (string field in new[] { "softwareLoader", "firmwareLoader", "languageLoader" })
                    {
                        object loader = typeof(LoaderForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                        loader.GetType().GetProperty("MilliKFolder").SetValue(loader, program);
                        loader.GetType().GetProperty("ExternalFolder").SetValue(loader, usb);
                    }
                    // Called by reflection as the form's Load event would call it.
                    Handler("OnLoad").Invoke(form, new object[] { form, EventArgs.Empty });
                    string text = ((System.Windows.Forms.Label)typeof(LoaderForm).GetField("updateText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text;
                    Assert.Contains("Current version: 1.0.0,", text);
                    Assert.Contains("Update version: 1.1.0,", text);
                    Assert.Contains("Current version: 3.0.0.0,", text);
                    Assert.Contains("Update version: 4.0.0.0,", text);
                    Assert.Contains("Current version: 1.0.0.0,", text);
                    Assert.Contains("Update version: 1.1.0.0,", text);

                    // Started just before OnYes, so its ticks meet only the dialogs of the
                    // install.
                    closer.Start();
                    Handler("OnYes").Invoke(form, new object[] { form, EventArgs.Empty });
                }

                // Only the reboot notice may appear during the install.
                Assert.Single(dialogs);
                foreach (string name in Software)
                {
                    // Each replaced file now has the version from the stick and keeps the old one
                    // beside it under the same name with a .bak extension.
                    Assert.Equal(new Version(1, 1, 0, 0), NativeFile.GetFileVersion(Path.Combine(program, name)));
                    Assert.Equal(new Version(1, 0, 0, 0), NativeFile.GetFileVersion(Path.Combine(program, Path.ChangeExtension(name, ".bak"))));
                }
                Assert.Equal(new Version(4, 0, 0, 0), NativeFile.GetFileVersion(Path.Combine(program, "MeasurementSystem.dll")));
                Assert.Equal(new Version(3, 0, 0, 0), NativeFile.GetFileVersion(Path.Combine(program, "MeasurementSystem.bak")));
                // The language file's version is on its first line, so the first line tells which
                // copy is which.
                Assert.Equal("Version=1.1.0.0", File.ReadAllLines(Path.Combine(program, "milliKStrings.txt"))[0]);
                Assert.Equal("Version=1.0.0.0", File.ReadAllLines(Path.Combine(program, "milliKStrings.bak"))[0]);
                Assert.Contains("SetSystemPowerState", File.ReadAllText(log));
            }
            finally
            {
                // Runs whether or not the install succeeded: the timer stops, the variable is
                // cleared and both scratch folders are deleted with their contents.
                closer.Dispose();
                Environment.SetEnvironmentVariable("MILLIK_POWER_LOG", null);
                Directory.Delete(program, true);
                Directory.Delete(usb, true);
            }
        }

        // The program folder holds the stand-in's firmware file beside its library, as the start commands install them.
        [Fact]
        public void InstalledFirmwareIsReadAndANewerOneOnTheStickIsOffered()
        {
            string usb = Folder();
            Versioned(usb, "MeasurementSystem.dll", "4.0.0.0");
            try
            {
                // Only ExternalFolder is set, so CurrentVersion comes from the loader's default
                // program folder.
                var loader = new MilliKLoader.FirmwareLoader { ExternalFolder = usb };
                Assert.Equal(new Version(3, 0, 0, 0), loader.CurrentVersion);
                Assert.Equal("UpdateAvailable", loader.UpdateAvailable.ToString());
                // The instrument's own loader reaches the same status for the same stick.
                Assert.Equal("UpdateAvailable", new Update.FirmwareLoader { ExternalFolder = usb }.UpdateAvailable.ToString());
            }
            finally
            {
                Directory.Delete(usb, true);
            }
        }

        // update null: no USB folder. library: the MilliKControls.dll beside the update.
        [Theory]
        [InlineData(null, null, "NoDevice")]
        [InlineData("1.0.0.0", "1.0.0.0", "NoNewerUpdateOnDevice")]
        [InlineData("1.1.0.0", "1.1.0.0", "UpdateAvailable")]
        [InlineData("1.1.0.0", "1.2.0.0", "IncorrectLibraryVersions")]
        public void SoftwareStatusFollowsTheUsbVersions(string update, string library, string expected)
        {
            // usb sits inside program, so one Delete removes both; usb exists only once Versioned
            // writes into it, so the null row has no USB folder at all.
            string program = Folder(), usb = Path.Combine(program, "usb");
            foreach (string name in Software)
            {
                Versioned(program, name, "1.0.0.0");
            }
            if (update != null)
            {
                Versioned(usb, "MilliK.exe", update);
                // The library gets its own version, so it can differ from the other two files.
                Versioned(usb, "MilliKControls.dll", library);
                Versioned(usb, "MilliKModbus.dll", update);
            }
            try
            {
                var instrument = new Update.SoftwareLoader { MilliKFolder = program, ExternalFolder = usb };
                var loader = new MilliKLoader.SoftwareLoader { MilliKFolder = program, ExternalFolder = usb };
                // Both loaders must give the same status on every row.
                Assert.Equal(expected, instrument.UpdateAvailable.ToString());
                Assert.Equal(expected, loader.UpdateAvailable.ToString());
            }
            finally
            {
                Directory.Delete(program, true);
            }
        }

        // MilliK.exe's check knows no file size; the loader takes a larger file of the same version.
        [Theory]
        [InlineData("3.0.0.0", null, false, "NoDevice", "NoDevice")]
        [InlineData(null, "4.0.0.0", false, "NoUpdateOnDevice", "NoUpdateOnDevice")]
        [InlineData("4.0.0.0", "3.0.0.0", false, "NoNewerUpdateOnDevice", "NoNewerUpdateOnDevice")]
        [InlineData("3.0.0.0", "4.0.0.0", false, "UpdateAvailable", "UpdateAvailable")]
        [InlineData("3.0.0.0", "3.0.0.0", true, "NoNewerUpdateOnDevice", "UpdateAvailableFileSize")]
        public void FirmwareStatusFollowsTheUsbVersion(string current, string update, bool larger, string instrumentExpected, string loaderExpected)
        {
            string program = Folder(), usb = Path.Combine(program, "usb");
            if (current != null)
            {
                Versioned(program, "MeasurementSystem.dll", current);
            }
            if (update != null)
            {
                Versioned(usb, "MeasurementSystem.dll", update);
                if (larger)
                {
                    // Appending bytes makes the file larger while its version resource stays the
                    // same.
                    File.AppendAllText(Path.Combine(usb, "MeasurementSystem.dll"), "padding");
                }
            }
            try
            {
                var instrument = new Update.FirmwareLoader { MilliKFolder = program, ExternalFolder = usb };
                var loader = new MilliKLoader.FirmwareLoader { MilliKFolder = program, ExternalFolder = usb };
                Assert.Equal(instrumentExpected, instrument.UpdateAvailable.ToString());
                Assert.Equal(loaderExpected, loader.UpdateAvailable.ToString());
            }
            finally
            {
                Directory.Delete(program, true);
            }
        }

        [Theory]
        [InlineData(null, "NoDevice")]
        [InlineData("1.0.0.0", "NoUpdateOnDevice")]
        [InlineData("1.0.0.1", "UpdateAvailable")]
        public void LanguageStatusFollowsTheStringsFileVersion(string update, string expected)
        {
            string program = Folder(), usb = Path.Combine(program, "usb");
            Strings(program, "1.0.0.0");
            if (update != null)
            {
                Strings(usb, update);
            }
            try
            {
                var loader = new MilliKLoader.LanguageLoader { MilliKFolder = program, ExternalFolder = usb };
                // An equal version gives NoUpdateOnDevice here, where the software check gives
                // NoNewerUpdateOnDevice.
                Assert.Equal(expected, loader.UpdateAvailable.ToString());
            }
            finally
            {
                Directory.Delete(program, true);
            }
        }

        static string Folder()
        {
            // A GUID in "N" form gives each call a folder of its own.
            string folder = Path.Combine(Path.GetTempPath(), "millik-update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // A file carrying a version resource, as the loaders read it.
        static void Versioned(string folder, string name, string version)
        {
            Directory.CreateDirectory(folder);
            // The assembly is named after the file without its extension and carries the given
            // version; Save access lets it be written into folder.
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(Path.GetFileNameWithoutExtension(name)) { Version = new Version(version) }, AssemblyBuilderAccess.Save, folder);
            assembly.DefineDynamicModule(name, name);
            // Builds a Win32 version resource from the assembly's version, which
            // NativeFile.GetFileVersion then reads from the saved file.
            assembly.DefineVersionInfoResource();
            // Saved under the module's file name, so exactly one file, folder\name, is written.
            assembly.Save(name);
        }

        static void Strings(string folder, string version)
        {
            Directory.CreateDirectory(folder);
            // The version sits on the first line as "Version=" and the number; the following lines
            // are tab-separated entries, each ended by "\r\n".
            File.WriteAllText(Path.Combine(folder, "milliKStrings.txt"), "Version=" + version + "\r\nKey\tEnglish\r\nFlag\tEnglish.ico\r\nMinBuildDate\t0\r\nName\tEnglish\r\n");
        }

        static MethodInfo Handler(string name)
        {
            // Looked up by its exact (object, EventArgs) signature, so a method of the same name
            // with other parameters isn't picked.
            return typeof(LoaderForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null);
        }
    }
}
