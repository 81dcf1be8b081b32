using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garribex.MilliK.Events;
using Garribex.MilliK.Forms;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;
using Xunit;

namespace Garribex.MilliK.Tests
{
    // Setpoint profiles: made in the Instrument page's form, run by SetpointControl on the bath
    // stand-in (with its monitor), shown on the Settings page and written to the log. The
    // settings file \SD Card\milliK.xml (and .bak) is put back as it was.
    public class SetpointTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body creates the folder, so this records
        /// whether the folder existed beforehand; Dispose deletes it only when this test made it.
        /// </summary>
        private readonly bool madeLog = !Directory.Exists(DeviceDetails.LogFileFolder);
        /// <summary>
        /// Static, so the dated file name is fixed once when the type is first used and shared by
        /// every instance after that.
        /// </summary>
        private static readonly string debugLog = Path.Combine(DeviceDetails.LogFileFolder, DateTime.Now.ToString("'DebugLog_'yyyyMMdd'.log'"));
        /// <summary>
        /// Checked per instance, so Dispose removes the debug log only if this test created it.
        /// </summary>
        private readonly bool madeDebugLog = !File.Exists(debugLog);
        /// <summary>
        /// Restored in Dispose; a null value passed back to SetEnvironmentVariable removes the
        /// variable again.
        /// </summary>
        private readonly string oldPort = Environment.GetEnvironmentVariable("MILLIK_BATH_PORT");
        /// <summary>
        /// A null value marks a file that did not exist, which Dispose deletes instead of
        /// rewriting.
        /// </summary>
        private readonly Dictionary<string, byte[]> oldFiles = new Dictionary<string, byte[]>();
        private readonly BathStandIn standIn;

        public SetpointTests()
        {
            Directory.CreateDirectory(DeviceDetails.LogFileFolder);
            foreach (string file in new[] { DeviceDetails.ConfigurationPath, DeviceDetails.ConfigurationBackupPath })
            {
                oldFiles[file] = File.Exists(file) ? File.ReadAllBytes(file) : null;
            }

            standIn = new BathStandIn(true);
            BathTests.OpenInstrument(standIn.Port);
            Configuration.Instance.SetpointTemperatureProfiles.Clear();
            Configuration.Instance.SetpointProfile = null;
        }

        public void Dispose()
        {
            // Stopping comes first, so the setpoint thread is not stepping the bath while its
            // profiles are cleared and the port is closed below.
            if (SetpointControl.Instance.Running)
            {
                SetpointControl.Instance.Stop();
            }

            Configuration.Instance.SetpointTemperatureProfiles.Clear();
            Configuration.Instance.SetpointProfile = null;
            SerialInterface.Instance.Close();
            standIn.Dispose();
            Environment.SetEnvironmentVariable("MILLIK_BATH_PORT", oldPort);
            foreach (KeyValuePair<string, byte[]> file in oldFiles)
            {
                if (file.Value == null)
                {
                    // File.Delete does not throw when the file is already gone.
                    File.Delete(file.Key);
                }
                else
                {
                    File.WriteAllBytes(file.Key, file.Value);
                }
            }

            if (madeDebugLog)
            {
                File.Delete(debugLog);
            }

            if (madeLog)
            {
                Directory.Delete(DeviceDetails.LogFileFolder, true);
            }
        }

        // Two profiles made, one edited and the other removed (the remove view shows the profile
        // chosen); after a restart the settings file holds the edited one.
        [Fact]
        public void ProfilesAreMadeEditedRemovedAndKept()
        {
            using (SetpointTemperaturesForm form = new SetpointTemperaturesForm())
            {
                // Both menus are private designer fields, read by name: the first holds the
                // profile name and the second the steps.
                SelectionMenu name = Field<SelectionMenu>(form, "selectionMenu1");
                SelectionMenu steps = Field<SelectionMenu>(form, "selectionMenu2");

                Call(form, "OnExecuteCommand", form, new CommandEventArgs(0, ""));
                name.Items[0] = "test A";
                Call(form, "OnEditSelection", steps, new SelectionEditEventArgs(0, 0, ""));
                steps.Items[0] = "30";
                // The label gives the step's offset in minutes, which the check at the end reads
                // back as "5 45" after the edit.
                steps.Labels[1] = "+5";
                steps.Items[1] = "40";
                Press(form, Keys.F4);

                Call(form, "OnExecuteCommand", form, new CommandEventArgs(0, ""));
                name.Items[0] = "test B";
                steps.Items[0] = "50";
                steps.Labels[1] = "+1";
                steps.Items[1] = "60";
                Press(form, Keys.F4);

                // A new profile under a name already used is refused with a message.
                Call(form, "OnExecuteCommand", form, new CommandEventArgs(0, ""));
                name.Items[0] = "test A";
                steps.Items[0] = "35";
                // The duplicate name opens one modal dialog, answered with OK, and the profile
                // count stays at two.
                Answer(() => Press(form, Keys.F4), f => f.DialogResult = DialogResult.OK);
                Assert.Equal(2, Configuration.Instance.SetpointTemperatureProfiles.Count);

                // Command 1 opens a pick list, and the form is then loaded with test A's saved
                // values.
                Answer(() => Call(form, "OnExecuteCommand", form, new CommandEventArgs(1, "")), Pick("test A"));
                Assert.Equal("On Save", steps.Labels[0]);
                Assert.Equal("40", steps.Items[1]);
                steps.Items[1] = "45";
                Press(form, Keys.F4);

                // Command 2 shows the picked profile before removal; the second F4 confirms the
                // dialog that removal opens.
                Answer(() => Call(form, "OnExecuteCommand", form, new CommandEventArgs(2, "")), Pick("test B"));
                Assert.Equal(new[] { "test B", "Immediately", "60" }, new[] { name.Items[0], steps.Labels[0], steps.Items[1] });
                Answer(() => Press(form, Keys.F4), f => Press(f, Keys.F4));
            }

            // Clearing, resetting and re-reading imitates a restart, so the profile checked below
            // can only come from the settings file.
            Configuration.Instance.SetpointTemperatureProfiles.Clear();
            Configuration.Instance.SetToDefault(null);
            Configuration.Instance.ReadFromFile(DeviceDetails.ConfigurationPath);

            SetpointTemperatureProfile kept = Assert.Single(Configuration.Instance.SetpointTemperatureProfiles.Values);
            Assert.Equal("test A", kept.Name);
            Assert.Equal(SetpointTemperatureStart.ZeroMinutes, kept.Start);
            // Worked example: test A was saved with 0 min at 30 and +5 at 40, then edited to 45,
            // giving "0 30" and "5 45".
            Assert.Equal(new[] { "0 30", "5 45" }, kept.Select(i => i.Minutes + " " + i.Temperature.ToString(CultureInfo.InvariantCulture)));
        }

        // An "Immediately" profile chosen on the Settings page starts at once and steps the bath;
        // the Setpoint Status row follows each step; choosing again stops it.
        [Fact]
        public void ImmediateProfileStepsTheBathAndTheStatusRowFollows()
        {
            // With Profile, the steps become 0 min at 30, then 1 min at 40, then 1 min at 25.
            SetpointTemperatureProfile profile = Profile("test run", SetpointTemperatureStart.Immediately, 30, 40, 25);
            List<string> seen = new List<string>();
            using (MainForm form = new MainForm())
            {
                // The setpoint thread's status reaches the page through the form's Invoke.
                IntPtr handle = form.Handle;
                EventHandler<SetpointEventArgs> shown = (EventHandler<SetpointEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<SetpointEventArgs>), form, typeof(MainForm).GetMethod("OnSetpointStatusUpdate", BindingFlags.NonPublic | BindingFlags.Instance));
                SelectionMenu menu = null;
                // Subscribed after the page handler, and multicast delegates run in subscription
                // order, so this sees the Setpoint Status row already updated.
                EventHandler<SetpointEventArgs> record = (sender, e) =>
                {
                    // The event is raised on the setpoint thread, so additions to the list are
                    // serialized.
                    lock (seen)
                    {
                        seen.Add(string.Format("{0} {1}/{2} {3} {4} | {5}", e.Status, e.Step, e.StepCount, e.Minutes, e.Temperature, menu.Items[menu.Labels.IndexOf("Setpoint Status")]));
                    }
                };
                SetpointControl.Instance.SetpointStatusUpdate += shown;
                SetpointControl.Instance.SetpointStatusUpdate += record;
                try
                {
                    Call(form, "SetSelectedMode", SelectedMode.Settings);
                    SettingsPanel panel = (SettingsPanel)Field<Panel>(form, "mainPanel").Controls[0];
                    menu = BathTests.Menu(panel);
                    SelectionEditEventArgs choose = new SelectionEditEventArgs(menu.Labels.IndexOf("Setpoint Temp"), 1, "");

                    // Two dialogs follow: the pick list, then a confirmation closed with F4.
                    Answer(() => Call(panel, "OnEditSelection", menu, choose), Pick("test run"), f => Press(f, Keys.F4));
                    Assert.True(SetpointControl.Instance.Running);
                    // Moving the later steps' times to a few seconds from now lets all three steps
                    // happen within the wait.
                    profile[1].Time = DateTime.Now.AddSeconds(1);
                    profile[2].Time = DateTime.Now.AddSeconds(2.5);
                    // Three updates means every step of the profile has been reported.
                    Assert.True(BathTests.Wait(() => seen.Count == 3));

                    // Choosing again opens one dialog; its F4 stops the running profile.
                    Answer(() => Call(panel, "OnEditSelection", menu, choose), f => Press(f, Keys.F4));
                    Assert.False(SetpointControl.Instance.Running);
                    Assert.Equal("None", menu.Items[menu.Labels.IndexOf("Setpoint Temp")]);
                }
                finally
                {
                    SetpointControl.Instance.SetpointStatusUpdate -= shown;
                    SetpointControl.Instance.SetpointStatusUpdate -= record;
                }
            }

            // Each entry is status, step/count, minutes and temperature, then the row text; the
            // last step reports Finishing with 0 minutes, and the double space is part of the
            // expected row text.
            Assert.Equal(new[]
            {
                "Executing 1/3 1 30 | Step 1 of 3 for 1 min  at 30°C",
                "Executing 2/3 1 40 | Step 2 of 3 for 1 min  at 40°C",
                "Finishing 3/3 0 25 | Step 3 of 3 for 0 min  at 25°C",
            }, seen.Take(3));
            Assert.NotEmpty(seen.Skip(3));
            // Every update after the three steps must be the stopped state, and at least one must
            // arrive.
            Assert.All(seen.Skip(3), s => Assert.Equal("Stopped 0/0 0 0 | Stopped", s));
            Assert.Equal(new[] { 30.0, 40.0, 25.0 }, standIn.Setpoints);
        }

        // A Stop that comes right after the Start, before the setpoint thread has begun, still
        // stops the profile.
        [Fact]
        public void AStopRightAfterTheStartStopsTheProfile()
        {
            SetpointTemperatureProfile profile = Profile("test stop", SetpointTemperatureStart.Immediately, 30);
            // Start and Stop run back to back on one thread, with nothing in between that lets the
            // setpoint thread begin.
            System.Threading.Thread run = new System.Threading.Thread(() =>
            {
                SetpointControl.Instance.Start(profile);
                SetpointControl.Instance.Stop();
            });
            run.Start();

            // A Join that times out after 10 seconds fails here instead of hanging the test run.
            Assert.True(run.Join(10000));
            Assert.False(SetpointControl.Instance.Running);
        }

        // An "On Save" profile starts with Start Save on the Graph or the Numeric page and stops
        // with Stop Save; the log rows carry the bath's setpoint, controller and monitor values.
        // (Each page its own temperature: the values SetpointControl keeps from an earlier run are
        // not taken for this one's.)
        [Theory]
        [InlineData(SelectedMode.Single, 35)]
        [InlineData(SelectedMode.Multi, 36)]
        public void OnSaveProfileRunsWithTheLog(SelectedMode page, double temperature)
        {
            // The profile is set directly as the chosen one; each theory row uses its own first
            // temperature.
            Configuration.Instance.SetpointProfile = Profile("test save", SetpointTemperatureStart.ZeroMinutes, temperature, 45);
            string path = StartSaveForm.GetFileName("test bath log");
            // Any log file left under this name by an earlier run is removed, so only this run's
            // rows are read.
            File.Delete(path);
            List<Channel> channels = Configuration.Instance.Channels;
            try
            {
                using (MainForm form = new MainForm())
                {
                    // The array is sized to the channel count, and every entry starts as false.
                    typeof(MainForm).GetField("channelRead", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new bool[channels.Count]);
                    Call(form, "SetSelectedMode", page);
                    Control panel = Field<Panel>(form, "mainPanel").Controls[0];

                    // Command 3 opens two dialogs: the name form, whose label is set before F4,
                    // and a second one confirmed with F4.
                    Answer(() => Call(panel, "OnStartSave", panel, new CommandEventArgs(3, "")), f =>
                    {
                        Field<Label>(f, "nameLabel").Text = "test bath log";
                        Press(f, Keys.F4);
                    }, f => Press(f, Keys.F4));
                    Assert.True(SetpointControl.Instance.Running);
                    // Exact equality works because the value waited for is the same double the
                    // profile was built with.
                    Assert.True(BathTests.Wait(() => SetpointControl.Instance.CurrentSetpoint == temperature));

                    // Two rounds over every channel should yield the two log rows checked below.
                    for (int round = 0; round < 2; round++)
                    {
                        for (int i = 0; i < channels.Count; i++)
                        {
                            ReadingResult reading = channels[i].GetReading(channels[i].Thermometer, channels[i].Units, false);
                            Call(form, "OnMeasurement", form, new MeasurementEventArgs(i, DateTime.Now, round, reading.RawReading, reading.Reading, channels[i].Units, channels[i].Thermometer));
                        }
                    }

                    // The same command a second time stops saving, and the profile stops with it.
                    Call(panel, "OnStartSave", panel, new CommandEventArgs(3, ""));
                    Assert.False(SetpointControl.Instance.Running);
                }

                // Data rows are the lines after the header that begins "Elapsed Time/s", split on
                // commas.
                string[][] rows = File.ReadAllLines(path).SkipWhile(l => !l.StartsWith("Elapsed Time/s")).Skip(1).Select(l => l.Split(',')).ToArray();
                Assert.Equal(2, rows.Length);
                foreach (string[] row in rows)
                {
                    // Column 2 holds the setpoint, written with two decimals, for example 35.00.
                    Assert.Equal(temperature.ToString("F2"), row[2]);
                    for (int slave = 1; slave <= 2; slave++)
                    {
                        double logged = double.Parse(row[slave + 2], CultureInfo.InvariantCulture);
                        // Columns 3 and 4 hold slaves 1 and 2. A tolerance of 0.006 covers
                        // rounding to two decimals, which is at most 0.005.
                        Assert.Contains(standIn.Readings(slave), v => Math.Abs(v - logged) < 0.006);
                    }
                }

                // Only the first step is sent, because saving stops before the 1 minute second
                // step comes due.
                Assert.Equal(new[] { temperature }, standIn.Setpoints);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The first item gets 0 minutes and each later one 1 minute, so (30, 40) gives (0, 30) and
        /// (1, 40); the profile is also registered under its name.
        /// </summary>
        private static SetpointTemperatureProfile Profile(string name, SetpointTemperatureStart start, params double[] temperatures)
        {
            SetpointTemperatureProfile profile = new SetpointTemperatureProfile { Name = name, Start = start };
            for (int i = 0; i < temperatures.Length; i++)
            {
                profile.Add(new SetpointTemperatureItem(i == 0 ? 0 : 1, temperatures[i]));
            }

            Configuration.Instance.SetpointTemperatureProfiles.Add(name, profile);
            return profile;
        }

        /// <summary>
        /// GetField with NonPublic finds only fields declared on the runtime type, not private
        /// fields of a base class, and a missing name ends in a NullReferenceException.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Picks the first non-public instance method with that name and argument count; an
        /// exception thrown inside arrives wrapped in a TargetInvocationException.
        /// </summary>
        private static void Call(object target, string name, params object[] args)
        {
            target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        private static void Press(Form form, Keys key)
        {
            // Invokes the form's key handler directly, so no focus or real key message is needed.
            Call(form, "OnKeyDown", form, new KeyEventArgs(key));
        }

        private static Action<Form> Pick(string item)
        {
            // The answer sets the list dialog's selected item and confirms it with F4.
            return f =>
            {
                ((ListSelectionDialog)f).SelectedItem = item;
                Press(f, Keys.F4);
            };
        }

        // Runs the action and answers, in turn, the modal dialogs it opens; a dialog beyond the
        // answers is cancelled and fails the test, as do answers left over.
        internal static void Answer(Action action, params Action<Form>[] answers)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            List<Form> answered = new List<Form>();
            int unexpected = 0;
            // A Windows Forms timer ticks through the message loop that a modal dialog's
            // ShowDialog pumps, so it can answer dialogs while the action is still blocked inside
            // that call.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // The most recently opened modal form that has not yet been handled is taken,
                    // so nested dialogs are answered innermost first.
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && !answered.Contains(f));
                    if (dialog == null)
                    {
                        return;
                    }

                    // Each dialog is marked before it is answered, so a later tick never handles
                    // the same dialog twice.
                    answered.Add(dialog);
                    if (queue.Count == 0)
                    {
                        unexpected++;
                        // Setting DialogResult on a modal form closes it, which unblocks the
                        // action.
                        dialog.DialogResult = DialogResult.Cancel;
                        return;
                    }

                    queue.Dequeue()(dialog);
                };
                timer.Start();
                action();
            }

            Assert.Equal(0, unexpected);
            Assert.Empty(queue);
        }
    }
}
