/*
 * Exercises start-up, live readings, graph scaling, channel settings and statistics against the
 * program's singletons SerialInterface, Configuration and Acquisition, with readings taken from a
 * scratch file named by MILLIK_INPUT. The constructor saves the settings files, sets the
 * environment variables, opens the serial interface if it is not already open and resets the
 * configuration; Dispose undoes each step in reverse. Private members are reached by reflection,
 * and modal windows are answered from a timer in WithAnswers. Acquire waits on a blocking queue
 * that the acquisition thread fills with channel 1 measurements, taking the first one from a pass
 * that began after the readings were written.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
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
    // Start-up, live readings, graph scales and channel settings, with the measurement stand-in
    // behind the program: its readings come from a scratch MILLIK_INPUT file. Run with
    // MONO_IOMAP=all, as `make test` does; milliK.xml and milliK.bak in \SD Card are put back.
    public class MeasurementTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates both files empty; Dispose deletes them.
        /// </summary>
        readonly string input = Path.GetTempFileName();
        readonly string state = Path.GetTempFileName();
        readonly string oldInput = Environment.GetEnvironmentVariable("MILLIK_INPUT");
        /// <summary>
        /// Captured before the constructor overrides the variable, so Dispose can restore it.
        /// </summary>
        readonly string oldPort = Environment.GetEnvironmentVariable("MILLIK_REMOTE_PORT");
        readonly string[] files = { DeviceDetails.ConfigurationPath, DeviceDetails.ConfigurationBackupPath };
        /// <summary>
        /// Matches files by index: each entry is that file's bytes, or null when the file did not
        /// exist.
        /// </summary>
        readonly byte[][] saved;
        /// <summary>
        /// True only when this instance opens the interface, so Dispose closes only what it opened.
        /// </summary>
        readonly bool opened = !SerialInterface.Instance.IsInitialised;
        readonly bool madeCard = !Directory.Exists(DeviceDetails.MilliKFolder);
        /// <summary>
        /// OnMeasurement adds to this on the acquisition thread and Acquire takes from it on the
        /// test thread; the BlockingCollection makes that hand-off thread-safe.
        /// </summary>
        readonly BlockingCollection<MeasurementEventArgs> measurements = new BlockingCollection<MeasurementEventArgs>();

        public MeasurementTests()
        {
            Directory.CreateDirectory(DeviceDetails.MilliKFolder);
            // Read before any test can write either settings file.
            saved = files.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
            Environment.SetEnvironmentVariable("MILLIK_INPUT", input);
            Environment.SetEnvironmentVariable("MILLIK_REMOTE_PORT", "15803");
            SerialInterface.Instance.IsEmulating = false;
            if (opened)
            {
                SerialInterface.Instance.Open();
            }

            // As at a start: defaults, and no AllChannels list yet (it is built on first use and
            // kept while the channel count stays the same, so it would hold the last test's channels).
            Configuration.Instance.SetToDefault(null);
            Field<List<Channel>>(Configuration.Instance, "allChannels").Clear();
            // Unit formats are set on the fresh default channels before any reading is shown.
            Configuration.Instance.Channels.ForEach(c => c.SetUnitFormats());
        }

        public void Dispose()
        {
            // The handler is removed after Stop, and Running is polled because the thread can
            // still be finishing; the loop has no timeout.
            Acquisition.Instance.Stop();
            Acquisition.Instance.Measurement -= OnMeasurement;
            while (Acquisition.Instance.Running)
            {
                System.Threading.Thread.Sleep(10);
            }

            // The interface is closed only if this instance opened it and it is still open.
            if (opened && SerialInterface.Instance.IsInitialised)
            {
                SerialInterface.Instance.Close();
            }

            Environment.SetEnvironmentVariable("MILLIK_INPUT", oldInput);
            Environment.SetEnvironmentVariable("MILLIK_REMOTE_PORT", oldPort);
            // Writes the saved bytes back, or deletes a file that did not exist before, so
            // settings written by a test do not survive it.
            for (int i = 0; i < files.Length; i++)
            {
                if (saved[i] != null)
                {
                    File.WriteAllBytes(files[i], saved[i]);
                }
                else
                {
                    File.Delete(files[i]);
                }
            }

            if (madeCard)
            {
                Directory.Delete(DeviceDetails.MilliKFolder, true);
            }

            File.Delete(input);
            File.Delete(state);
        }

        static object Call(object target, string name, params object[] args)
        {
            // Single throws if no non-public instance method, or more than one, has this name and
            // argument count; arguments may be null because types are not matched.
            return target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        static string Text(Control parent, string name)
        {
            // The name is searched recursively, and the first match is used; an
            // IndexOutOfRangeException means no control has that name.
            return parent.Controls.Find(name, true)[0].Text;
        }

        // Answers the program's modal windows as a user would: each new one is handed to answer
        // once, on the UI thread, while the code under test waits in its ShowDialog.
        static void WithAnswers(Action<Form> answer, Action run)
        {
            // A window stays open across several ticks; the set ensures it is answered once.
            HashSet<Form> handled = new HashSet<Form>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The last modal form in OpenForms is taken as the topmost one waiting for an
                    // answer.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (top != null && handled.Add(top))
                    {
                        // Posting queues the answer on the message loop instead of running it
                        // inside the tick; an answer can open a further modal window, as Set
                        // Scales does with the number pad, and a later tick hands that window
                        // over.
                        top.BeginInvoke(new Action(() => answer(top)));
                    }
                };
                timer.Start();
                // Ticks fire only while run pumps messages, so some modal window inside run must
                // be shown for any answer to happen.
                run();
            }
        }

        // Types a number on the number pad and presses OK (F4).
        static void Enter(Form numberPad, double value)
        {
            // The invariant culture writes '.' as the decimal point, matching Keys.Decimal.
            // Worked: -40.5 is sent as Subtract, D4, D0, Decimal, D5, then F4.
            foreach (char c in value.ToString(System.Globalization.CultureInfo.InvariantCulture))
            {
                Call(numberPad, "OnKeyDown", numberPad, new KeyEventArgs(c == '-' ? Keys.Subtract : c == '.' ? Keys.Decimal : Keys.D0 + (c - '0')));
            }

            Call(numberPad, "OnKeyDown", numberPad, new KeyEventArgs(Keys.F4));
        }

        // Channel 1's first measurement by the acquisition thread (started on first use, stopped
        // in Dispose) from a pass that began after the readings were written.
        MeasurementEventArgs Acquire(string readings)
        {
            // The time is taken after the write, so a measurement stamped earlier may come from
            // the old readings and is skipped.
            File.WriteAllText(input, readings);
            DateTime written = DateTime.Now;
            if (!Acquisition.Instance.Running)
            {
                // The handler is subscribed only when the thread is started here; Dispose removes
                // it.
                Acquisition.Instance.Measurement += OnMeasurement;
                Acquisition.Instance.Start();
            }

            MeasurementEventArgs measurement;
            do
            {
                // Each wait lasts at most 10 seconds; a timeout fails the test with "no
                // measurement".
                Assert.True(measurements.TryTake(out measurement, 10000), "no measurement");
            }
            while (measurement.Time < written);
            return measurement;
        }

        void OnMeasurement(object sender, MeasurementEventArgs e)
        {
            // Only channel index 0, channel 1, is queued; measurements of the other channels are
            // dropped.
            if (e.ChannelIndex == 0)
            {
                measurements.Add(e);
            }
        }

        // Stores a resistance gain in the stand-in with its state file pointed at a scratch file.
        void SetGain(int range, bool root2Current, double gain)
        {
            // MILLIK_STATE is pointed at the scratch file only for this call and then put back.
            string old = Environment.GetEnvironmentVariable("MILLIK_STATE");
            Environment.SetEnvironmentVariable("MILLIK_STATE", state);
            try
            {
                Wrapper.SetCalibrationResistanceGain(range, root2Current, gain, "");
            }
            finally
            {
                Environment.SetEnvironmentVariable("MILLIK_STATE", old);
            }
        }

        // MainForm's start-up with no milliK.xml, answering the load question with Yes (a
        // backup holding statistics count 7) or No (defaults), on a calibrated or uncalibrated
        // instrument; the identity string of the stand-in is split into the start screen's fields.
        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void StartUpShowsTheIdentityLoadsBackupOrDefaultsChecksCalibrationAndOpensTheGraph(bool backup, bool calibrated)
        {
            // Gives the serial and firmware lines that start-up reads; the assertions below show
            // how each is split into the fields.
            File.WriteAllText(input, "serial 10-P234\nfirmware 3.1.2\n");
            // With no settings file, start-up has to ask whether to load the backup.
            File.Delete(DeviceDetails.ConfigurationPath);
            File.Delete(DeviceDetails.ConfigurationBackupPath);
            if (backup)
            {
                // A statistics count of 7, against the default of 100, shows at the end whether
                // the backup was loaded.
                Configuration.Instance.Channels[0].StatisticsCount = 7;
                Configuration.Instance.WriteToFile(DeviceDetails.ConfigurationBackupPath);
            }

            List<string> dialogs = new List<string>();
            string product = null, firmware = null;
            try
            {
                if (!calibrated)
                {
                    // A gain of 0 on range 1 is what makes the second dialog report the instrument
                    // as not calibrated, with error code 1.
                    SetGain(1, false, 0);
                }

                using (MainForm form = new MainForm())
                {
                    // form.Show is the run action; the StartUpForm and the dialogs it leads to are
                    // answered by the timer.
                    WithAnswers(top =>
                    {
                        if (top is StartUpForm)
                        {
                            product = Text(top, "productLabel");
                            firmware = Text(top, "firmwareVersionLabel");
                            // OnStart takes start-up on past the identity screen.
                            Call(top, "OnStart", top, EventArgs.Empty);
                        }
                        else
                        {
                            dialogs.Add(Text(top, "captionLabel") + ": " + Text(top, "textLabel"));
                            // Every dialog other than StartUpForm gets this same answer, the
                            // not-calibrated warning included.
                            top.DialogResult = backup ? DialogResult.Yes : DialogResult.No;
                        }
                    }, form.Show);
                    try
                    {
                        Assert.Equal("milliK", SerialInterface.Instance.InstrumentName);
                        Assert.Equal("10-P234", SerialInterface.Instance.SerialNumber);
                        Assert.Equal("3.1.2", SerialInterface.Instance.FirmwareVersion);
                        Assert.Equal("milliK S/N: 10-P234", product);
                        Assert.Equal("firmware version: 3.1.2", firmware);
                        Assert.StartsWith("Unable to Load Configuration: ", dialogs[0]);
                        // The load question is always shown; the calibration warning adds a second
                        // dialog only when the instrument is uncalibrated.
                        Assert.Equal(calibrated ? 1 : 2, dialogs.Count);
                        if (!calibrated)
                        {
                            Assert.StartsWith("Instrument Not Calibrated: ", dialogs[1]);
                            Assert.Contains("(error code 1)", dialogs[1]);
                        }

                        Assert.Equal(backup ? 7 : 100, Configuration.Instance.Channels[0].StatisticsCount);
                        // Start-up ends on the graph view (SinglePanel), with both navigation
                        // buttons enabled.
                        Assert.IsType<SinglePanel>(Field<UserControl>(form, "currentPanel"));
                        Assert.True(Field<CommandButton>(form, "singleButton").Enabled && Field<CommandButton>(form, "multiButton").Enabled);
                    }
                    finally
                    {
                        form.Close();
                        // The form subscribed to these singleton events, and Close does not remove
                        // the handlers; delegates with the same target and method compare equal,
                        // so this unsubscribes them and later events do not reach a closed form.
                        Acquisition.Instance.Measurement -= (EventHandler<MeasurementEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<MeasurementEventArgs>), form, "OnMeasurement");
                        SetpointControl.Instance.SetpointStatusUpdate -= (EventHandler<SetpointEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<SetpointEventArgs>), form, "OnSetpointStatusUpdate");
                    }
                }
            }
            finally
            {
                if (!calibrated)
                {
                    // Restores a gain of 1 so later tests read a calibrated instrument.
                    SetGain(1, false, 1);
                }
            }
        }

        // channel 1 (Pt100, IEC 60751, °C) read by the acquisition thread and shown by
        // MainForm on the Graph and Numeric panels; Clear Graph and Clear Statistics.
        [Fact]
        public void ReadingsFollowTheInputOnGraphAndNumericAndClearGraphAndStatisticsClearThem()
        {
            Channel channel = Configuration.Instance.Channels[0];
            Thermometer thermometer = channel.Thermometer;
            // Pt100 under IEC 60751 gives 138.5055 Ω at 100 °C and 107.7935 Ω at 20 °C, the
            // readings used below.
            thermometer.Conversion = Configuration.Instance.CreateConversion("IEC60751 (2008)");
            channel.Thermometer = thermometer;
            channel.Units = Units.C;

            using (MainForm form = new MainForm())
            {
                // A fresh three-entry channelRead array for the three channels.
                typeof(MainForm).GetField("channelRead", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new bool[3]);
                Call(form, "OnNavigationButton", Field<CommandButton>(form, "singleButton"), EventArgs.Empty);
                SinglePanel graph = Field<SinglePanel>(form, "currentPanel");

                Call(form, "OnMeasurement", form, Acquire("1 138.5055\n"));
                Assert.Equal("100.000 0", Text(graph, "measurementBox"));
                Assert.Equal("°C", Text(graph, "unitLabel"));
                Call(form, "OnMeasurement", form, Acquire("1 107.7935\n"));
                Assert.Equal("20.000 0", Text(graph, "measurementBox"));

                // Clearing the graph empties the control's data, but the channel keeps its latest
                // point in GraphYData and both readings in YData.
                Call(graph, "OnClearGraph", graph, null);
                Assert.Empty(Field<List<double>>(Field<Graph>(graph, "graph"), "yData"));
                Assert.Equal(new[] { 20.0 }, channel.GraphYData.Select(y => Math.Round(y, 4)));
                Assert.Equal(2, channel.YData.Count);

                Call(form, "OnNavigationButton", Field<CommandButton>(form, "multiButton"), EventArgs.Empty);
                MultiPanel numeric = Field<MultiPanel>(form, "currentPanel");
                Assert.Equal("20.000 0", Text(numeric, "measurementBox1"));
                Assert.Equal("107.793 50", Text(numeric, "measurementBox2"));
                // The mean of the two readings: (100 + 20) / 2 = 60.
                Assert.Equal("60.000 00", Text(numeric, "meanBox1"));

                Call(numeric, "OnClearStatistics", numeric, null);
                // With no points left, the mean is shown as the full-scale text.
                Assert.Equal(Channel.FsdText, Text(numeric, "meanBox1"));
                Call(form, "OnMeasurement", form, Acquire("1 107.7935\n"));
                // After the clear, only the new reading counts, so the mean is that reading, 20.
                Assert.Equal(1, channel.PointsInStatistics);
                Assert.Equal("20.000 00", Text(numeric, "meanBox1"));
            }
        }

        // Set Scales on the Graph panel with Manual limits typed on the number pad.
        [Theory]
        [InlineData(50.0, 50.0, "The minimum and maximum can not be the same")]
        [InlineData(60.0, 40.0, "The minimum can not be greater than the maximum")]
        [InlineData(-40.5, 60.0, null)]
        public void SetScalesSavesAndUsesManualLimitsAndRefusesEqualOrReversedOnes(double minimum, double maximum, string error)
        {
            Configuration config = Configuration.Instance;
            // Starts from automatic scales with zero limits and no settings file, so a manual
            // type, new limits or a file afterwards can only come from this Set Scales.
            config.GraphScaleType = Graph.ScaleType.Automatic;
            config.GraphYScaleMinimum = 0;
            config.GraphYScaleMaximum = 0;
            File.Delete(DeviceDetails.ConfigurationPath);
            // The first number pad gets the minimum and the second the maximum, in the order
            // OnEditMinimum and OnEditMaximum open them.
            Queue<double> limits = new Queue<double>(new[] { minimum, maximum });
            List<string> dialogs = new List<string>();

            using (SinglePanel panel = new SinglePanel(false))
            {
                panel.OnInitialise();
                WithAnswers(top =>
                {
                    if (top is SetScalesForm)
                    {
                        // Index 1 of the scale type button selects Manual.
                        Field<SelectionButton>(top, "scaleTypeButton").SelectedIndex = 1;
                        Call(top, "OnEditMinimum", null, null);
                        Call(top, "OnEditMaximum", null, null);
                        Call(top, "OnKeyDown", top, new KeyEventArgs(Keys.F4));
                        // When the limits are refused, the input error has already been answered
                        // and the form is still open with no result; F1 cancels it.
                        if (top.DialogResult == DialogResult.None)
                        {
                            Call(top, "OnKeyDown", top, new KeyEventArgs(Keys.F1));
                        }
                    }
                    else if (top is NumberEntryDialog)
                    {
                        Enter(top, limits.Dequeue());
                    }
                    else
                    {
                        dialogs.Add(Text(top, "captionLabel") + ": " + Text(top, "textLabel"));
                        top.DialogResult = DialogResult.OK;
                    }
                }, () => Call(panel, "OnSetScales", panel, null));

                Graph graph = Field<Graph>(panel, "graph");
                if (error != null)
                {
                    Assert.Equal(new[] { "Input Error: " + error }, dialogs);
                    Assert.Equal(Graph.ScaleType.Automatic, config.GraphScaleType);
                    Assert.Equal(Graph.ScaleType.Automatic, graph.GraphScaleType);
                    // A refused entry saves nothing, so the settings file deleted above is still
                    // missing.
                    Assert.False(File.Exists(DeviceDetails.ConfigurationPath));
                }
                else
                {
                    Assert.Empty(dialogs);
                    Assert.Equal(Graph.ScaleType.Manual, graph.GraphScaleType);
                    Assert.Equal(minimum, graph.GraphYScaleMinimum);
                    Assert.Equal(maximum, graph.GraphYScaleMaximum);
                    // After a restart the settings file gives the same scales.
                    config.GraphScaleType = Graph.ScaleType.Automatic;
                    // Setting automatic first proves that the manual type comes from the file
                    // rather than from memory.
                    config.ReadFromFile(DeviceDetails.ConfigurationPath);
                    Assert.Equal(Graph.ScaleType.Manual, config.GraphScaleType);
                    Assert.Equal(minimum, config.GraphYScaleMinimum);
                    Assert.Equal(maximum, config.GraphYScaleMaximum);
                }
            }
        }

        // Automatic scales take in every reading, the first one too, so the line starts at the
        // plot's left edge; a graph of failed (NaN) readings still draws.
        [Fact]
        public void AutomaticScalesTakeInTheFirstReadingAndAGraphOfFailedReadingsStillDraws()
        {
            // The graph and the bitmap share one size, so pixel columns on the bitmap match the
            // graph's client area.
            using (Graph graph = new Graph { Size = new Size(400, 300), GraphScaleType = Graph.ScaleType.Automatic })
            using (Bitmap bitmap = new Bitmap(400, 300))
            using (Graphics surface = Graphics.FromImage(bitmap))
            {
                Action<double[]> paint = y =>
                {
                    graph.PlotData(Enumerable.Range(0, y.Length).Select(x => (double)x).ToList(), y.ToList());
                    // OnPaint is called directly with the bitmap's Graphics, so the drawing can be
                    // inspected pixel by pixel.
                    Call(graph, "OnPaint", new PaintEventArgs(surface, graph.ClientRectangle));
                };

                paint(new[] { 120.0, 140.0, 140.0 });
                // The first pixel column holding a blue pixel marks where the line starts; it must
                // be within the left quarter of the 400 columns.
                int lineStart = Enumerable.Range(0, 400).First(x => Enumerable.Range(0, 300).Any(y => bitmap.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb()));
                Assert.InRange(lineStart, 0, 100);

                // Passes as long as painting three NaN values does not throw.
                paint(new[] { double.NaN, double.NaN, double.NaN });
            }
        }

        // A Stop that comes right after the Start, before the acquisition thread has begun,
        // still ends the acquisition.
        [Fact]
        public void AStopRightAfterTheStartEndsTheAcquisition()
        {
            Acquisition.Instance.Start();
            Acquisition.Instance.Stop();
            // The one-second pause gives the thread time to start and notice the Stop before
            // Running is checked.
            System.Threading.Thread.Sleep(1000);
            Assert.False(Acquisition.Instance.Running);
        }

        // channel 1's settings changed on the Settings panel as the arrow keys do; each
        // change is saved, read back at the next start and used by the next reading.
        [Fact]
        public void ChannelSettingsAreSavedKeptAfterARestartAndUsedByTheNextReadings()
        {
            using (SettingsPanel panel = new SettingsPanel(0))
            {
                SelectionMenu menu = (SelectionMenu)panel.Controls.Find("settingsMenu", true)[0];
                // Each step selects a menu row and sends the arrow key to the menu, as the keypad
                // would.
                Action<int, Keys> step = (row, key) =>
                {
                    menu.SelectedIndex = row;
                    Call(menu, "OnKeyDown", menu, new KeyEventArgs(key));
                };

                step(2, Keys.Right);    // thermometer: Default 3-Wire PRT
                step(4, Keys.Right);    // conversion: IEC60751 (2008)
                step(6, Keys.Right);    // units: K
                step(6, Keys.Right);    // units: °C
                step(5, Keys.Right);    // range: 115 ohm
                step(7, Keys.Right);    // current: 1.414 mA
                step(8, Keys.Right);    // samples: 2
                step(9, Keys.Left);     // statistics count: 99
                Assert.Equal(new[] { "Channel 1", "Enabled", "Default 3-Wire PRT", "PRT", "IEC60751 (2008)", "115Ω", "°C", "1.414 mA", "2", "99" }, menu.Items);
            }

            // The next start: defaults first, then the settings file.
            Configuration.Instance.SetToDefault(null);
            // Reading the settings file over fresh defaults shows that each step above was saved.
            Configuration.Instance.ReadFromFile(DeviceDetails.ConfigurationPath);
            Channel channel = Configuration.Instance.Channels[0];
            Assert.Equal("Default 3-Wire PRT", channel.ThermometerName);
            Assert.Equal("IEC60751 (2008)", channel.Thermometer.ConversionName);
            Assert.Equal(Units.C, channel.Units);
            Assert.Equal(PrtRange.Range115, channel.PrtRange);
            Assert.Equal(SenseCurrent.OnePointFourOneFourMilliAmp, channel.SenseCurrent);
            Assert.Equal(2, channel.Samples);
            Assert.Equal(99, channel.StatisticsCount);

            // The 115 ohm range at 1.414 mA: its own gain applies, and 138.5 ohm is over its full scale.
            try
            {
                // Range 0 with the root-two flag is the 115 Ω range at 1.414 mA, the range and
                // current just chosen.
                SetGain(0, true, 1.001);
                MeasurementEventArgs e = Acquire("1 107.6859\n");
                // Worked: 107.6859 × 1.001 = 107.7936, which is within 0.0001 Ω of the 20 °C
                // value, so the converted reading is 20.000.
                Assert.Equal(107.6859 * 1.001, e.RawReading, 9);
                Assert.Equal(20.0, e.Reading, 3);
                // 138.5055 Ω is above the 115 Ω range's full scale, so the reading is NaN.
                Assert.True(double.IsNaN(Acquire("1 138.5055\n").Reading));
            }
            finally
            {
                SetGain(0, true, 1);
            }

            for (int i = 0; i < 120; i++)
            {
                channel.Log(i, i, i);
            }

            // Worked: with a count of 99, only the last 99 of the values 0 to 119 are kept, 21 to
            // 119, whose mean is (21 + 119) / 2 = 70.
            Assert.Equal(99, channel.PointsInStatistics);
            Assert.Equal(70.0, channel.Mean, 9);
        }

        // A read the instrument fails (over full scale) gives an empty reading, which the
        // acquisition passes on as NaN and the channel shows as ±FSD.
        [Fact]
        public void AFailingReadGivesAnEmptyReadingShownAsFullScale()
        {
            Channel channel = Configuration.Instance.Channels[0];
            File.WriteAllText(input, "1 999\n");

            // The failing read surfaces from the serial interface as an ApplicationException.
            Assert.Throws<ApplicationException>(() => SerialInterface.Instance.Read(1, 0, 1, 4, false));
            // Channel.GetReading turns the same failure into a reading with no value instead of
            // throwing.
            Assert.False(channel.GetReading(channel.Thermometer, channel.Units, false).HasValue);

            MeasurementEventArgs e = Acquire("1 999\n");
            Assert.True(double.IsNaN(e.Reading) && double.IsNaN(e.RawReading));
            // Logging the NaN reading makes the channel show the full-scale text.
            channel.Log(e.Seconds, e.Reading, e.RawReading);
            Assert.Equal(Channel.FsdText, channel.LastReadingText);
        }

        // The statistics cover the last StatisticsCount readings (sample standard deviation), a
        // clear starts them again, and a NaN in the window makes them NaN.
        [Fact]
        public void StatisticsCoverTheLastCountReadingsAndStartAgainAfterAClear()
        {
            Channel channel = new Channel(0);
            channel.StatisticsCount = 3;
            foreach (double value in new[] { 1.0, 2.0, 3.0, 10.0 })
            {
                // With a count of 3, the value 1 drops out of the window, leaving 2, 3 and 10.
                channel.Log(value, value, value);
            }

            Assert.Equal(3, channel.PointsInStatistics);
            Assert.Equal(5.0, channel.Mean, 12);
            // Worked: the mean is 5, and the squared deviations 9 + 4 + 25 = 38 divided by n − 1 =
            // 2 give 19, so the sample standard deviation is √19.
            Assert.Equal(Math.Sqrt(19.0), channel.StdDev, 12);

            channel.ClearStatistics();
            Assert.True(double.IsNaN(channel.Mean));
            channel.Log(11, 4.0, 4.0);
            Assert.Equal(4.0, channel.Mean);
            // A single point gives a standard deviation of 0.
            Assert.Equal(0.0, channel.StdDev);
            channel.Log(12, double.NaN, double.NaN);
            // One NaN in the window makes the mean NaN.
            Assert.True(double.IsNaN(channel.Mean));
        }
    }
}
