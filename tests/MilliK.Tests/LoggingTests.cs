using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garribex.MilliK.Events;
using Garribex.MilliK.Forms;
using Garribex.MilliK.Instrument;
using Garribex.MilliK.Logging;
using Garribex.MilliKControls;
using Xunit;

namespace Garribex.MilliK.Tests
{
    // Logging, backup, clear and the log name on the device folders: \SD Card\Log and the USB
    // stick \Hard Disk, made here when missing and removed again. The measurement stand-in
    // answers the readings, the serial number and the password ("1234").
    public class LoggingTests : IDisposable
    {
        private readonly bool madeLog = !Directory.Exists(DeviceDetails.LogFileFolder);
        private readonly bool madeStick = !Directory.Exists(DeviceDetails.USBFolder);
        private readonly bool madeBackup = !Directory.Exists(DeviceDetails.USBFolder + @"\MilliK");
        private readonly bool opened = !SerialInterface.Instance.IsInitialised;

        public LoggingTests()
        {
            Directory.CreateDirectory(DeviceDetails.LogFileFolder);
            Directory.CreateDirectory(DeviceDetails.USBFolder);
            SerialInterface.Instance.IsEmulating = false;
            if (opened)
            {
                SerialInterface.Instance.Open();
            }

            Configuration.Instance.SetToDefault(null);
            Configuration.Instance.AllChannels.ForEach(c => c.SetUnitFormats());
        }

        public void Dispose()
        {
            foreach (string folder in new[] { DeviceDetails.LogFileFolder, BackupFolder })
            {
                if (Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder, "test*.csv"))
                    {
                        File.Delete(file);
                    }
                }
            }

            if (madeLog)
            {
                Directory.Delete(DeviceDetails.LogFileFolder, true);
            }

            if (madeStick)
            {
                Directory.Delete(DeviceDetails.USBFolder, true);
            }
            else if (madeBackup && Directory.Exists(DeviceDetails.USBFolder + @"\MilliK"))
            {
                Directory.Delete(DeviceDetails.USBFolder + @"\MilliK", true);
            }

            if (opened)
            {
                SerialInterface.Instance.Close();
            }
        }

        private static string BackupFolder
        {
            get { return DeviceDetails.USBFolder + @"\MilliK\" + SerialInterface.Instance.SerialNumber; }
        }

        // Start Save, three rounds of readings from the stand-in (channel 1 over full scale in the
        // second: an empty field), Stop Save, then the file read back as the review reads it.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LogWrittenByMainFormReadsBackWithTheLoggedValues(bool channel2Disabled)
        {
            string path = StartSaveForm.GetFileName("test log");
            string input = Path.GetTempFileName();
            string oldInput = Environment.GetEnvironmentVariable("MILLIK_INPUT");
            double oldMinutes = Configuration.Instance.LastLogMinutes;
            List<Channel> channels = Configuration.Instance.Channels;
            List<double[]> logged = new List<double[]>();
            try
            {
                Environment.SetEnvironmentVariable("MILLIK_INPUT", input);
                // Keeps Stop Save from writing the settings file.
                Configuration.Instance.LastLogMinutes = double.MaxValue;
                channels[1].IsEnabled = !channel2Disabled;
                using (MainForm form = new MainForm())
                {
                    typeof(MainForm).GetField("channelRead", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new bool[channels.Count]);
                    Call(form, "OnStartSave", form, new StartSaveEventArgs(path));
                    for (int round = 0; round < 3; round++)
                    {
                        File.WriteAllText(input, string.Format("1 {0}\n2 {1}\n3 {2}\n", round == 1 ? 999 : 100.25 + round, 110.5 - round, 4.5 + round));
                        List<double> values = new List<double>();
                        for (int i = 0; i < channels.Count; i++)
                        {
                            Channel c = channels[i];
                            if (c.IsEnabled)
                            {
                                ReadingResult reading = c.GetReading(c.Thermometer, c.Units, false);
                                Call(form, "OnMeasurement", form, new MeasurementEventArgs(i, DateTime.Now, round, reading.RawReading, reading.Reading, c.Units, c.Thermometer));
                                values.Add(c.LastReading);
                            }
                        }

                        logged.Add(values.ToArray());
                    }

                    Call(form, "OnStopSave", form, EventArgs.Empty);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MILLIK_INPUT", oldInput);
                Configuration.Instance.LastLogMinutes = oldMinutes;
                File.Delete(input);
            }

            string error;
            LogDataHolder log = LogFileReader.ReadFile(path, out error);
            Assert.True(log != null, error);
            Assert.Equal(channel2Disabled ? new[] { "Channel 1", "Channel 3" } : new[] { "Channel 1", "Channel 2", "Channel 3" }, log.Channels.Take(logged[0].Length));
            Assert.Equal(3, log.Count);
            Assert.True(double.IsNaN(logged[1][0]));
            for (int round = 0; round < 3; round++)
            {
                Assert.Equal(logged[round].Select(v => v.ToString("F3")), log[round].Values.Take(logged[round].Length).Select(v => v.ToString("F3")));
            }
        }

        // Two logs backed up to \Hard Disk\MilliK\<serial number>. Where the stick has them
        // already, the overwrite menu decides; overwriting asks the password once. copied: for each
        // log in backup order, whether the stick ends with the new copy.
        [Theory]
        [InlineData(false, "11", "Y")]                 // nothing there: both copied, "Backup Complete"
        [InlineData(true, "00", "0")]                  // Do Not Overwrite Any: asked once, no message
        [InlineData(true, "10", "2 1234 1 Y")]         // Overwrite Once with the password, then Do Not Overwrite Once
        [InlineData(true, "11", "3 1234 Y")]           // Overwrite All: asked once, one password
        [InlineData(true, "00", "3 0000 N 0")]         // a refused password overwrites nothing and asks again
        [InlineData(true, "00", "N")]                  // Cancel stops the backup
        public void BackupCopiesTheLogsToTheStickWithTheOverwriteChoice(bool onStick, string copied, string answers)
        {
            string[] logs = { StartSaveForm.GetFileName("test1"), StartSaveForm.GetFileName("test2") };
            foreach (string log in logs)
            {
                File.WriteAllText(log, "new");
                if (onStick)
                {
                    Directory.CreateDirectory(BackupFolder);
                    File.WriteAllText(Path.Combine(BackupFolder, Path.GetFileName(log)), "old");
                }
            }

            using (ManageDataForm form = new ManageDataForm())
            {
                Run(() => Call(form, "BackupLoggedData"), answers);
            }

            string[] order = Directory.GetFiles(DeviceDetails.LogFileFolder, "*.csv");
            Assert.Equal(copied, string.Concat(order.Select(log => File.ReadAllText(Path.Combine(BackupFolder, Path.GetFileName(log))) == "new" ? "1" : "0")));
        }

        [Theory]
        [InlineData("Y 1234 Y", true)]                 // confirmed and the password: "Clear Complete"
        [InlineData("N", false)]                       // not confirmed
        [InlineData("Y 0000 N", false)]                // a wrong password, then Cancel
        public void ClearRemovesTheLogsOnlyWithThePassword(string answers, bool removed)
        {
            string log = StartSaveForm.GetFileName("test log");
            File.WriteAllText(log, "new");
            using (ManageDataForm form = new ManageDataForm())
            {
                Run(() => Call(form, "ClearLoggedData"), answers);
            }

            Assert.Equal(!removed, File.Exists(log));
        }

        // OK (F4) on the log name form: an empty name is refused with a warning and the form stays
        // open; an existing log is replaced only after Yes.
        [Theory]
        [InlineData("", false, "Y", false)]
        [InlineData("testlog", false, "", true)]
        [InlineData("testlog", true, "N", false)]
        [InlineData("testlog", true, "Y", true)]
        public void StartSaveFormRefusesAnEmptyNameAndAsksBeforeOverwriting(string name, bool exists, string answers, bool accepted)
        {
            if (exists)
            {
                File.WriteAllText(StartSaveForm.GetFileName(name), "old");
            }

            using (StartSaveForm form = new StartSaveForm())
            {
                if (name != "")
                {
                    Run(() => Call(form, "OnEditName", form, null), name);
                }

                Run(() => Call(form, "OnKeyDown", form, new KeyEventArgs(Keys.F4)), answers);
                Assert.Equal(accepted ? DialogResult.OK : DialogResult.None, form.DialogResult);
                Assert.Equal(accepted ? DeviceDetails.LogFileFolder + @"\" + name + ".csv" : "", form.FileName);
            }
        }

        private static void Call(object target, string name, params object[] args)
        {
            target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        // Runs the action and answers, in turn, the modal dialogs it opens: "Y" presses F4 (OK,
        // Yes), "N" presses F1 (Cancel, No), a digit picks that line of the overwrite menu, and
        // longer text is typed into the keyboard and entered. A dialog beyond the answers is
        // closed and fails the test, as do answers left over.
        private static void Run(Action action, string answers)
        {
            SetpointTests.Answer(action, answers.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(answer => (Action<Form>)(dialog =>
            {
                if (answer.Length == 1 && char.IsDigit(answer[0]))
                {
                    Call(dialog, "OnExecuteCommand", dialog, new CommandEventArgs(answer[0] - '0', ""));
                    return;
                }

                if (answer.Length > 1)
                {
                    ((TextEntryDialog)dialog).Text = answer;
                }

                Call(dialog, "OnKeyDown", dialog, new KeyEventArgs(answer == "N" ? Keys.F1 : Keys.F4));
            })).ToArray());
        }
    }
}
