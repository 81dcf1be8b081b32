/*
 * Drives the Instrument panel's jobs end to end: thermometer backup and reload with duplicate
 * prompts, key routing to the panels' menus, network settings kept in a file-backed registry, date
 * entry and the instrument clock, and the language choice. Private fields and handlers are reached
 * through the Call and Field reflection helpers, so a renamed member fails the test with a null
 * reference rather than a compile error. Tests that touch shared state (the Configuration and
 * Localisation singletons, environment variables, the current folder, the card and USB folders)
 * put it back in a finally block so later tests start from defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Garribex.MilliK.Events;
using Garribex.MilliK.Forms;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;
using Xunit;

namespace Garribex.MilliK.Tests
{
    // The Instrument panel's jobs: thermometer backup and load, network settings, date and time, language.
    // Run with MONO_IOMAP=all, as `make test` does: the program's paths use backslashes.
    public class InstrumentMenuTests
    {
        // The test's folder, which holds the program, the stand-ins and the shipped strings file.
        static readonly string programFolder = Path.GetDirectoryName(typeof(NetworkSettings).Assembly.Location);

        static object Call(object target, string method, params object[] args)
        {
            // Looks the method up by name among non-public instance members only; a missing name
            // makes GetMethod return null and the Invoke call throw.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        static T Field<T>(object target, string name)
        {
            // Reads a non-public instance field of the target's runtime type and casts it to T,
            // throwing if the cast does not fit.
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        static void AddThermometer(string name, double maximum)
        {
            // Only the name and maximum temperature are set, which is all the backup test reads
            // back to tell old entries from loaded ones.
            Configuration.Instance.Thermometers.Add(name, new Thermometer { Name = name, MaximumTemperature = maximum });
        }

        // A backup holds A (100), B (150) and C (200); the instrument then holds A (1) and B (2).
        [Theory]
        [InlineData(OverwriteAction.OverwriteNone, 1, 1, false)]
        [InlineData(OverwriteAction.NoOverwriteOnce, 2, 1, false)]
        [InlineData(OverwriteAction.OverwriteOnce, 2, 3, true)]
        [InlineData(OverwriteAction.OverwriteAll, 1, 3, true)]
        public void BackedUpThermometersLoadBackAsTheDuplicateAnswersSayAndAreKept(OverwriteAction answer, int asked, int loaded, bool replaced)
        {
            Configuration config = Configuration.Instance;
            // The folders are used with forward slashes so the test's own file calls work; the
            // flags record whether they existed, so only folders made here are removed.
            string usb = DeviceDetails.USBFolder.Replace('\\', '/'), card = DeviceDetails.MilliKFolder.Replace('\\', '/');
            bool plugged = Directory.Exists(usb), inserted = Directory.Exists(card);
            string[] kept = { card + "/milliK.xml", card + "/milliK.bak" };
            // The card's configuration and its backup file are copied aside, because loading
            // thermometers writes the configuration and the test must restore what was there.
            foreach (string file in kept)
                if (File.Exists(file)) File.Copy(file, file + ".h8", true);
            int questions = 0;
            // Every duplicate prompt is counted and answered the same way; the rows expect one
            // prompt when the answer covers all duplicates and two when it covers only one.
            EventHandler<OverwriteEventArgs> onDuplicate = (s, e) => { questions++; e.Action = answer; };
            try
            {
                Directory.CreateDirectory(usb);
                Directory.CreateDirectory(card);
                config.SetToDefault();
                AddThermometer("A", 100);
                AddThermometer("B", 150);
                AddThermometer("C", 200);
                config.BackupThermometers(DeviceDetails.ThermometerBackupPath);
                config.SetToDefault();
                AddThermometer("A", 1);
                AddThermometer("B", 2);
                config.DuplicateEntry += onDuplicate;

                // The count returned is the thermometers taken from the backup: C alone when
                // duplicates are skipped, all three when they are overwritten.
                Assert.Equal(loaded, config.LoadThermometers(DeviceDetails.ThermometerBackupPath));

                Assert.Equal(asked, questions);
                Assert.Equal(replaced ? 150 : 2, config.Thermometers["B"].MaximumTemperature);
                // After a restart the configuration file gives the same thermometers.
                config.SetToDefault();
                // Reading the configuration file again shows that the load also saved the result.
                config.ReadFromFile(DeviceDetails.ConfigurationPath);
                Assert.Equal(replaced ? 100 : 1, config.Thermometers["A"].MaximumTemperature);
                Assert.Equal(200, config.Thermometers["C"].MaximumTemperature);
            }
            finally
            {
                config.DuplicateEntry -= onDuplicate;
                config.SetToDefault();
                // The backup file is removed by this name, so the test assumes
                // ThermometerBackupPath points to it in the USB folder.
                File.Delete(usb + "/milliK_Thermometers.xml");
                if (!plugged) Directory.Delete(usb);
                foreach (string file in kept)
                {
                    File.Delete(file);
                    // Restores the copies set aside at the start, after deleting whatever the test
                    // wrote.
                    if (File.Exists(file + ".h8")) File.Move(file + ".h8", file);
                }
                if (!inserted) Directory.Delete(card);
            }
        }

        // A key goes the framework's way to the focused control: its pre-processing first, which spends a key that
        // is not the control's own on moving the focus, then the control's own handling (WM_KEYDOWN).
        static void Press(Control form, Keys key)
        {
            // Walks down through the children that contain the focus until it reaches the control
            // that has it; First throws if the form holds no focus at all.
            Control focused = form;
            while (!focused.Focused)
            {
                focused = focused.Controls.Cast<Control>().First(c => c.ContainsFocus);
            }
            // 0x100 with the key code as wParam is the key-down message the control would get from
            // the system.
            Message message = Message.Create(focused.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            // A MessageProcessed answer means pre-processing used the key, for example to move the
            // focus, so the control itself must not see it again.
            if (focused.PreProcessControlMessage(ref message) != PreProcessControlState.MessageProcessed)
            {
                Call(focused, "WndProc", message);
            }
        }

        // Down moves the highlight of F4's command menu after a touch, of F3's settings menu and of F2's channel button.
        [Fact]
        public void ArrowKeysReachTheMenusOfThePanels()
        {
            Configuration.Instance.SetToDefault();
            using (var form = new Form())
            {
                var instrument = new InstrumentPanel(() => { });
                var settings = new SettingsPanel(0);
                var numeric = new MultiPanel(false);
                form.Controls.AddRange(new Control[] { instrument, settings, numeric });
                form.Show();
                CommandMenu commands = Field<CommandMenu>(instrument, "commandMenu");
                SelectionMenu menu = Field<SelectionMenu>(settings, "settingsMenu");
                SelectionButton channel = Field<SelectionButton>(numeric, "channelSelectionButton");
                // Three panels on one shown form, so focus and key routing work as in the program.
                commands.Refresh();
                channel.Focus();
                // Control.OnClick is protected, so the touch is raised through reflection on the
                // command menu.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(commands, new object[] { EventArgs.Empty });
                // From index 0 the two presses must reach 2, so the asserts expect both to go to
                // the command menu after the touch.
                commands.SelectedIndex = 0;
                Press(form, Keys.Down);
                Press(form, Keys.Down);
                menu.Focus();
                Press(form, Keys.Down);
                channel.Focus();
                Press(form, Keys.Down);
                Assert.Equal(2, commands.SelectedIndex);
                Assert.Equal(1, menu.SelectedIndex);
                Assert.Equal(1, channel.SelectedIndex);
            }
        }

        [Fact]
        public void NetworkSettingsAreStoredInTheRegistryAndShownWhenTheFormReopens()
        {
            string registry = Path.GetTempFileName();
            // The registry is redirected to a temporary file, so the settings written here and
            // their encoding can be read back from disk.
            Environment.SetEnvironmentVariable("MILLIK_REGISTRY", registry);
            try
            {
                NetworkSettings.WriteIPType(NetworkSettings.IPType.Static);
                NetworkSettings.WriteStaticIPAddress(IPAddress.Parse("192.0.2.10"));
                NetworkSettings.WriteSubnetAddress(IPAddress.Parse("255.255.0.0"));
                using (var form = new NetworkSettingsForm())
                {
                    SelectionMenu address = Field<SelectionMenu>(form, "addressMenu");
                    // The form must start from what was written: the static type, the four address
                    // octets and the mask's third octet.
                    Assert.Equal("Static", Field<SelectionMenu>(form, "addressTypeMenu").Items[0]);
                    Assert.Equal(new[] { "192", "0", "2", "10" }, new[] { address.Items[0], address.Items[1], address.Items[2], address.Items[3] });
                    Assert.Equal("0", Field<SelectionMenu>(form, "maskMenu").Items[2]);

                    // Switching the type, changing the last address octet and zeroing the second
                    // mask octet, then EndEdit, is the edit that the second form must show.
                    Call(form, "ChangeAddressType");
                    address.Items[3] = "20";
                    Field<SelectionMenu>(form, "maskMenu").Items[1] = "0";
                    Call(form, "EndEdit");
                }

                using (var form = new NetworkSettingsForm())
                {
                    Assert.Equal("Dynamic", Field<SelectionMenu>(form, "addressTypeMenu").Items[0]);
                    Assert.Equal("20", Field<SelectionMenu>(form, "addressMenu").Items[3]);
                }
                // The mask is read from the registry, not the form, to show EndEdit stored it.
                Assert.Equal(IPAddress.Parse("255.0.0.0"), NetworkSettings.ReadSubnetAddress());
                // REG_MULTI_SZ, each character followed by a zero byte: "1" "9" "2" ".".
                Assert.Contains("TcpIp\tIpAddress\t7\t3100390032002e00", File.ReadAllText(registry));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MILLIK_REGISTRY", null);
                File.Delete(registry);
            }
        }

        [Fact]
        public void DateEntryStepsWrapAndClampTheDayAndTheResultSetsTheInstrumentClock()
        {
            string clock = Path.GetTempFileName();
            // The instrument clock is redirected to a temporary file for this test.
            Environment.SetEnvironmentVariable("MILLIK_CLOCK", clock);
            try
            {
                using (var form = new DateEntryDialog { EnterTime = true, EnterFormat = true, Format = "dd/MM/yyyy", Date = new DateTime(2024, 1, 31, 23, 59, 30) })
                {
                    Call(form, "OnChangeSelection", null, new SelectionChangeEventArgs(1, "", 1));  // month 1 -> 2, day 31 -> 29
                    Call(form, "OnChangeSelection", null, new SelectionChangeEventArgs(3, "", 1));  // hour 23 -> 0
                    Call(form, "OnChangeSelection", null, new SelectionChangeEventArgs(6, "", 1));  // the other format
                    // OnOK commits the edited fields to Date and Format, which are only checked
                    // after it.
                    Call(form, "OnOK");

                    Assert.Equal(new DateTime(2024, 2, 29, 0, 59, 30), form.Date);
                    Assert.Equal("MM/dd/yyyy", form.Format);

                    InstrumentPanel.SetInstrumentTime(form.Date);
                    // The clock keeps running after being set, so its read-back may be up to five
                    // seconds later.
                    Assert.InRange(InstrumentPanel.GetInstrumentTime(), form.Date, form.Date.AddSeconds(5));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MILLIK_CLOCK", null);
                File.Delete(clock);
            }
        }

        [Fact]
        public void ShippedStringsFileOffersTwoLanguagesAndTheChosenOneRelabelsTheButtonsAndIsKept()
        {
            // A temporary folder stands in for the flash drive; making it the current folder lets
            // the program's relative paths find the strings file and flags copied into it.
            string root = Path.Combine(Path.GetTempPath(), "h8-flashdrive"), cwd = Directory.GetCurrentDirectory();
            string shipped = Path.Combine(programFolder, "milliKStrings.txt");
            Directory.CreateDirectory(Path.Combine(root, "Flashdrive", "Flags"));
            File.Copy(shipped, Path.Combine(root, "Flashdrive", "milliKStrings.txt"), true);
            foreach (string flag in Directory.GetFiles(Path.Combine(programFolder, "Flags")))
                File.Copy(flag, Path.Combine(root, "Flashdrive", "Flags", Path.GetFileName(flag)), true);
            Directory.SetCurrentDirectory(root);
            try
            {
                // A fresh Localisation reads the copied file; an unknown key comes back unchanged,
                // as the third check shows.
                var started = new Localisation();
                Assert.Equal(new[] { "english", "german" }, started.Languages);
                Assert.Equal("Graph", started["Graph"]);
                Assert.Equal("No such key", started["No such key"]);

                // The running program's strings, as its start read them from here.
                Call(Localisation.Instance, "SetLanguage", "english");
                using (var form = new SelectLanguageForm())
                using (var main = new MainForm())
                {
                    // Each language shows its shipped flag icon, not the red square that stands for a missing one.
                    Assert.All(Field<System.Collections.Generic.List<PictureBox>>(form, "pictureBoxes"), flag => Assert.Equal(32, flag.Image.Width));
                    Field<CommandMenu>(form, "commandMenu").SelectedItem = "Deutsch";
                    Call(form, "ChangeLanguage");
                    // Translate relabels the main form's buttons from the newly chosen language.
                    Call(main, "Translate");
                    Assert.Equal("Grafik", Field<CommandButton>(main, "singleButton").Text);
                    Assert.Equal("Gerät", Field<CommandButton>(main, "instrumentButton").Text);
                }

                // A new Localisation reads the choice back from the file, so the chosen language
                // survives a restart as index 1.
                var restarted = new Localisation();
                Assert.Equal(1, restarted.SelectedLanguage);
                Assert.Equal("Numerisch", restarted["Numeric"]);
            }
            finally
            {
                // The singleton is set back to the first language so later tests see English
                // labels.
                Localisation.Instance.SelectedLanguage = 0;
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(root, true);
            }
        }
    }
}
