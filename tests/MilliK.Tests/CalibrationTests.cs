/*
 * Drives calibration and password changes through CalibrationForm and ChangePasswordForm, reaching
 * their private fields and methods by name through reflection and answering each warning box from
 * a WinForms timer. Each test gets a fresh temporary folder. The readings file and state file
 * inside it are named through MILLIK_INPUT and MILLIK_STATE, which the constructor sets and
 * Dispose restores before deleting the folder. Tests that change a stored gain or password read
 * the old value first and write it back in finally, so a failed assertion does not carry into the
 * next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garribex.MilliK.Forms;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;
using Xunit;

namespace Garribex.MilliK.Tests
{
    /// <summary>
    /// Calibration and password changes through the program's own forms, with the measurement
    /// stand-in behind them (its readings and state in a private folder).
    /// </summary>
    public class CalibrationTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps runs from sharing or reusing one folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "CalibrationTests-" + Guid.NewGuid().ToString("N"));
        readonly string readings;
        /// <summary>
        /// Both variables are captured at field initialisation, before the constructor overwrites
        /// them, so Dispose can put back whatever the process had, null included.
        /// </summary>
        readonly string oldInput = Environment.GetEnvironmentVariable("MILLIK_INPUT");
        readonly string oldState = Environment.GetEnvironmentVariable("MILLIK_STATE");

        public CalibrationTests()
        {
            Directory.CreateDirectory(folder);
            readings = Path.Combine(folder, "readings.txt");
            // Seeds one reading of 99.99 for channel 1; the first calibration pass divides the
            // entered standard by this value.
            File.WriteAllText(readings, "1 99.9900\n");
            Environment.SetEnvironmentVariable("MILLIK_INPUT", readings);
            Environment.SetEnvironmentVariable("MILLIK_STATE", Path.Combine(folder, "MeasurementSystem.state"));
            // Resets the configuration so channel and thermometer edits from an earlier test do
            // not leak in.
            Configuration.Instance.SetToDefault();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MILLIK_INPUT", oldInput);
            Environment.SetEnvironmentVariable("MILLIK_STATE", oldState);
            // The recursive delete removes the readings file and the state file together, after
            // the variables already point back to their old values.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ACalibrationPassStoresTheGainFromTheReadingsAndTheNextReadingUsesIt()
        {
            // Range 0 without the root-two flag is the gain the 1 mA pass below writes; it is read
            // first so finally can restore it.
            double oldGain = Wrapper.GetCalibrationResistanceGain(0, false);
            try
            {
                using (CalibrationForm form = new CalibrationForm())
                {
                    Channel channel = ResistanceChannel();
                    bool accepted = false;
                    // The pass blocks in the form on this thread while Answering's timer dismisses
                    // any warning; the lambda carries the pass's return value out through
                    // accepted.
                    List<string> messages = Answering(() => accepted = CalibrationPass(form, channel, "100.02000", SenseCurrent.OneMilliAmp));

                    Assert.True(accepted);
                    Assert.Empty(messages);
                    // Worked: the standard is 100.02 and the reading is 99.99, so the gain is
                    // 100.02 / 99.99 ≈ 1.0003000, compared to 9 decimals.
                    Assert.Equal(100.02 / 99.99, Wrapper.GetCalibrationResistanceGain(0, false), 9);
                    // 99.99 × (100.02 / 99.99) = 100.02, showing the stored gain is applied to the
                    // next reading.
                    Assert.Equal(100.02, channel.GetReading(false, true).Reading, 6);
                }
            }
            finally
            {
                // This runs even when an assertion fails, so the next test sees the gain it
                // started with.
                Wrapper.SetCalibrationResistanceGain(0, false, oldGain, "");
            }
        }

        [Fact]
        public void ASpreadOfReadingsIsRefusedWithItsMessageAndKeepsTheOldGain()
        {
            double oldGain = Wrapper.GetCalibrationResistanceGain(0, true);
            // Presetting a known gain lets the last assertion tell an untouched gain from one the
            // refused pass would have written.
            Wrapper.SetCalibrationResistanceGain(0, true, 1.0001, "");
            int toggles = 0;
            // The stand-in reads the file at each reading: the standard drifts by 10 milliohm.
            System.Threading.Timer drift = new System.Threading.Timer(_ => File.WriteAllText(readings, ++toggles % 2 == 0 ? "1 100.0000\n" : "1 100.0100\n"), null, 0, 300);
            try
            {
                using (CalibrationForm form = new CalibrationForm())
                {
                    bool accepted = true;
                    // The 1.414 mA current goes with the true flag used for the gain read and
                    // preset above.
                    List<string> messages = Answering(() => accepted = CalibrationPass(form, ResistanceChannel(), "100.02000", SenseCurrent.OnePointFourOneFourMilliAmp));

                    Assert.False(accepted);
                    Assert.Equal(new[] { "The standard deviation of the readings is too high." }, messages);
                    // The gain is checked against the 1.0001 preset, not oldGain, which finally
                    // restores afterwards.
                    Assert.Equal(1.0001, Wrapper.GetCalibrationResistanceGain(0, true), 12);
                }
            }
            finally
            {
                using (System.Threading.ManualResetEvent stopped = new System.Threading.ManualResetEvent(false))
                {
                    // Dispose(WaitHandle) signals once any running callback has finished; waiting
                    // means no callback is still writing the readings file when the gain is
                    // restored and Dispose deletes the folder.
                    drift.Dispose(stopped);
                    stopped.WaitOne();
                }
                Wrapper.SetCalibrationResistanceGain(0, true, oldGain, "");
            }
        }

        [Fact]
        public void AFailedReadingEndsThePassWithItsMessageAndKeepsTheOldGain()
        {
            double oldGain = Wrapper.GetCalibrationResistanceGain(0, false);
            // A reading of 999 fails at the first read, as the failing-read test in the
            // measurement tests shows, so the pass stops before it computes a gain.
            File.WriteAllText(readings, "1 999\n");
            using (CalibrationForm form = new CalibrationForm())
            {
                bool accepted = true;
                List<string> messages = Answering(() => accepted = CalibrationPass(form, ResistanceChannel(), "100.02000", SenseCurrent.OneMilliAmp));

                Assert.False(accepted);
                Assert.Equal(new[] { "Unable to calibrate due to failed reading." }, messages);
                // No finally is needed here because the gain is expected to stay as read; this
                // assertion is what checks it.
                Assert.Equal(oldGain, Wrapper.GetCalibrationResistanceGain(0, false), 12);
            }
        }

        [Fact]
        public void ReferenceJunctionCalibrationKeepsTheChannelsOwnThermometerAndUnits()
        {
            // Registers a Type K thermocouple under the name the channel then points at, so the
            // test can see whether the calibration replaces it.
            Configuration.Instance.Thermometers.Add("RJ Type K", new Thermometer { Name = "RJ Type K", Type = ThermometerType.Thermocouple, Conversion = Configuration.Instance.CreateConversion("Type K") });
            Channel channel = Configuration.Instance.Channels[0];
            channel.ThermometerName = "RJ Type K";
            channel.Units = Units.C;
            File.WriteAllText(readings, "1 0.0100\n");
            using (CalibrationForm form = new CalibrationForm())
            {
                // Item 0 of the private menu is overwritten as though the user had entered 25,
                // before the calibration method runs.
                SelectionMenu menu = (SelectionMenu)typeof(CalibrationForm).GetField("rjSelectionMenu2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                menu.Items[0] = "25";
                // The message texts are discarded; only the channel's settings afterwards matter.
                Answering(() => Call(form, "CalibrateRjSensor", channel));
            }

            // The channel is the configuration's own object, so any change CalibrateRjSensor made
            // to it would show here.
            Assert.Equal("RJ Type K", channel.ThermometerName);
            Assert.Equal(Units.C, channel.Units);
        }

        [Theory]
        [InlineData(1, "5678", "4321", "4321", "Password changed successfully")]
        [InlineData(0, "1234", "9876", "9876", "Password changed successfully")]
        [InlineData(1, "1234", "4321", "4321", "The old password entered was incorrect")]
        [InlineData(0, "1234", "9876", "98765", "The two new passwords entered are a different length")]
        [InlineData(0, "1234", "9876", "9875", "The two new passwords entered do not match")]
        [InlineData(0, "1234", "    ", "    ", "The new password cannot be blank")]
        public void ChangingAPasswordChecksTheEntriesAndChangesItInTheInstrument(int command, string oldPassword, string newPassword, string confirmation, string message)
        {
            // Menu item 0 is the user password ('\0'), item 1 the calibration one ('\u0001').
            char kind = (char)command;
            // Only the success text counts as a change; every other row expects the stored
            // password to be left as it was.
            bool changed = message == "Password changed successfully";
            try
            {
                using (ChangePasswordForm form = new ChangePasswordForm())
                {
                    // Command 0 or 1 selects which password is being changed, as picking the menu
                    // item would, before the fields are filled.
                    Call(form, "OnExecuteCommand", form, new CommandEventArgs(command, ""));
                    // The private entry fields are set directly instead of being typed on the
                    // keyboard dialog.
                    Set(form, "oldPassword", oldPassword);
                    Set(form, "newPassword1", newPassword);
                    Set(form, "newPassword2", confirmation);

                    // F4 is the form's OK key; each row expects exactly one message box.
                    Assert.Equal(new[] { message }, Answering(() => Call(form, "OnKeyDown", form, new KeyEventArgs(Keys.F4))));
                }
                // Worked: row 1 changes the calibration password from 5678 to 4321, so 4321
                // validates and 5678 no longer does; row 3 gives a wrong old password, so 4321
                // fails and 5678 still passes.
                Assert.Equal(changed, Wrapper.ValidatePassword(newPassword, kind));
                // The old password of the changed cases is the stand-in's default; a refused change keeps the default.
                Assert.Equal(!changed, Wrapper.ValidatePassword(command == 1 ? "5678" : "1234", kind));
            }
            finally
            {
                // Rows that change a password all start from the default, so setting oldPassword
                // again restores the default for later tests.
                if (changed)
                    Wrapper.ChangeThePassword(oldPassword, kind);
            }
        }

        // Without the instrument (emulating) the passwords are kept in the program's own file: a
        // changed user password and the calibration one (whose ciphertext holds a line feed) are
        // both read back at the next start.
        [Fact]
        public void WhileEmulatingAChangedPasswordIsKeptInThePasswordsFileOverARestart()
        {
            // The folder must exist before the password file in it can be read or written.
            Directory.CreateDirectory(DeviceDetails.MilliKFolder);
            // The previous file bytes are kept, or null when there was no file, so finally can
            // restore or delete it.
            byte[] oldFile = File.Exists(DeviceDetails.PasswordPath) ? File.ReadAllBytes(DeviceDetails.PasswordPath) : null;
            SerialInterface.Instance.IsEmulating = true;
            try
            {
                using (ChangePasswordForm form = new ChangePasswordForm())
                {
                    Call(form, "OnExecuteCommand", form, new CommandEventArgs(0, ""));
                    Set(form, "oldPassword", "1234");
                    Set(form, "newPassword1", "9876");
                    Set(form, "newPassword2", "9876");
                    Assert.Equal(new[] { "Password changed successfully" }, Answering(() => Call(form, "OnKeyDown", form, new KeyEventArgs(Keys.F4))));
                }

                // The non-public constructor gives a fresh Password that has to read the file, as
                // at a restart; the singleton would still hold the new value in memory.
                Password restarted = (Password)Activator.CreateInstance(typeof(Password), true);
                Assert.True(restarted.IsValidUserPassword("9876"));
                Assert.True(restarted.IsValidCalibrationPassword("5678"));
            }
            finally
            {
                SerialInterface.Instance.IsEmulating = false;
                // Puts the singleton back to the default user password; the file is then written
                // back from its saved bytes, or deleted if it did not exist before.
                Password.Instance.ChangeUserPassword("9876", "1234");
                if (oldFile == null)
                    File.Delete(DeviceDetails.PasswordPath);
                else
                    File.WriteAllBytes(DeviceDetails.PasswordPath, oldFile);
            }
        }

        /// <summary>The channel CalibrationForm.CalibrateResistance sets up for the 115 ohm range.</summary>
        static Channel ResistanceChannel()
        {
            // This is a new Channel 0, not the configuration's channel, so the tests leave
            // Configuration.Channels untouched.
            return new Channel(0) { IsEnabled = true, ThermometerName = "Default 4-Wire PRT", Units = Units.Ohms, PrtRange = PrtRange.Range115 };
        }

        /// <summary>One pass of the 115 ohm range with the standard's value entered (60 seconds of readings).</summary>
        static bool CalibrationPass(CalibrationForm form, Channel channel, string standard, SenseCurrent current)
        {
            // Fills the private resistanceMenu as a user would: item 0 takes the standard's value
            // and item 1 the text SR104.
            SelectionMenu menu = (SelectionMenu)typeof(CalibrationForm).GetField("resistanceMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            menu.Items[0] = standard;
            menu.Items[1] = "SR104";
            // The overload is chosen by its exact parameter types, Channel, PrtRange and
            // SenseCurrent.
            MethodInfo pass = typeof(CalibrationForm).GetMethod("CalibrateResistance", BindingFlags.NonPublic | BindingFlags.Instance,
                null, new[] { typeof(Channel), typeof(PrtRange), typeof(SenseCurrent) }, null);
            // An exception thrown inside the pass reaches the test wrapped in a
            // TargetInvocationException.
            return (bool)pass.Invoke(form, new object[] { channel, PrtRange.Range115, current });
        }

        /// <summary>Runs the action, closing each message box it shows with OK; returns their texts.</summary>
        static List<string> Answering(Action action)
        {
            // The WinForms timer ticks on this thread's message loop, which runs while the form
            // waits in a modal dialog, so the list is only touched from this thread.
            List<string> messages = new List<string>();
            // Add returns false for a dialog already handled, so a box still closing on the next
            // tick is not recorded twice.
            HashSet<Form> answered = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList takes a snapshot first, because closing a dialog changes
                    // Application.OpenForms during the loop.
                    foreach (WarningDialog dialog in Application.OpenForms.OfType<WarningDialog>().Where(d => d.Visible && answered.Add(d)).ToList())
                    {
                        messages.Add(dialog.Controls.Find("textLabel", true)[0].Text);
                        // Setting DialogResult on a modal form ends its ShowDialog, and the code
                        // under test continues.
                        dialog.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                // The action runs synchronously, and ticks fire only while it pumps messages, for
                // example inside a modal dialog.
                action();
            }
            return messages;
        }

        static void Call(object target, string method, params object[] arguments)
        {
            // The method is matched by the runtime types of the arguments, so a null argument
            // throws here before any lookup.
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, arguments.Select(a => a.GetType()).ToArray(), null)
                .Invoke(target, arguments);
        }

        static void Set(object target, string field, object value)
        {
            // The field must be a non-public instance field of the target's own type, and the
            // value must be assignable to it.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
