using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garribex.MilliK.Forms;
using Garribex.MilliK.Instrument;
using Garribex.MilliKModbus;
using Garribex.MilliKControls;
using Xunit;

namespace Garribex.MilliK.Tests
{
    // The calibration bath over Modbus RTU, against the bath stand-in (stubs/bath.py) on a
    // pseudo-terminal. Opening the pty needs the test run started with
    // LD_PRELOAD=bin/libptyfix.so. MilliKModbus logs into \SD Card\Log (made here when missing,
    // and its day's DebugLog file removed again when a test made it).
    public class BathTests : IDisposable
    {
        private readonly bool madeLog = !Directory.Exists(DeviceDetails.LogFileFolder);
        private static readonly string debugLog = Path.Combine(DeviceDetails.LogFileFolder, DateTime.Now.ToString("'DebugLog_'yyyyMMdd'.log'"));
        private readonly bool madeDebugLog = !File.Exists(debugLog);
        private readonly string oldPort = Environment.GetEnvironmentVariable("MILLIK_BATH_PORT");

        public BathTests()
        {
            Directory.CreateDirectory(DeviceDetails.LogFileFolder);
        }

        public void Dispose()
        {
            SerialInterface.Instance.Close();
            Environment.SetEnvironmentVariable("MILLIK_BATH_PORT", oldPort);
            if (madeDebugLog)
            {
                File.Delete(debugLog);
            }

            if (madeLog)
            {
                Directory.Delete(DeviceDetails.LogFileFolder, true);
            }
        }

        // Presence (a single bath gets no reply from the monitor's address), the process values,
        // the units and status, and a setpoint written, read back and followed by the bath.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BathIsFoundReadAndSet(bool monitor)
        {
            using (BathStandIn standIn = new BathStandIn(monitor))
            using (CalibrationBath bath = CalibrationBath.IsPresent(standIn.Port))
            {
                Assert.NotNull(bath);
                Assert.Equal(monitor ? CalibrationBath.BathTypes.Double : CalibrationBath.BathTypes.Single, bath.BathType);

                Assert.Equal(20.0, bath.ReadTemperature(CalibrationBath.BathController.Controller), 3);
                Assert.Equal(monitor ? 20.02 : double.NaN, bath.ReadTemperature(CalibrationBath.BathController.Monitor), 3);
                Assert.Equal(monitor ? 20.02 : 20.0, bath.ReadTemperature(), 3);
                Assert.True(bath.IsCorrectUnits());
                Assert.False(bath.GetStatus());

                bath.SetSetpointTemperature(37.5);
                Assert.True(Wait(() => standIn.Setpoints.Length > 0));
                Assert.Equal(new[] { 37.5 }, standIn.Setpoints);
                Assert.Equal(37.5, bath.GetSetpointTemperature());
                Thread.Sleep(1000);
                Assert.InRange(bath.ReadTemperature(CalibrationBath.BathController.Controller), 20.1, 37.5);
            }
        }

        // A bath that stops answering reads NaN, its status read throws, and it is not found.
        [Fact]
        public void ABathThatDoesNotAnswerReadsNaNAndIsNotFound()
        {
            using (BathStandIn standIn = new BathStandIn(false))
            using (CalibrationBath bath = CalibrationBath.IsPresent(standIn.Port))
            {
                Assert.NotNull(bath);
                standIn.Signal("STOP");

                Assert.True(double.IsNaN(bath.ReadTemperature(CalibrationBath.BathController.Controller)));
                Assert.True(double.IsNaN(bath.GetSetpointTemperature()));
                Assert.ThrowsAny<Exception>(() => bath.GetStatus());
                Assert.Null(CalibrationBath.IsPresent(standIn.Port));
            }
        }

        // The program looks for the bath on MILLIK_BATH_PORT when it opens the instrument: with no
        // stand-in there is no bath, and the settings page has no setpoint rows.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SetpointRowsShowOnlyWithABath(bool standInRunning)
        {
            BathStandIn standIn = standInRunning ? new BathStandIn(false) : null;
            try
            {
                OpenInstrument(standInRunning ? standIn.Port : "/tmp/millik-test-no-bath");

                Assert.Equal(standInRunning, SerialInterface.Instance.HasBath);
                using (SettingsPanel panel = new SettingsPanel(0))
                {
                    List<string> labels = Menu(panel).Labels;
                    Assert.Equal(standInRunning, labels.Contains("Setpoint Temp"));
                    Assert.Equal(standInRunning, labels.Contains("Setpoint Status"));
                }
            }
            finally
            {
                if (standIn != null)
                {
                    standIn.Dispose();
                }
            }
        }

        // Opens the instrument as MainForm does, with the bath looked for on the given port, and
        // sets the default channels.
        internal static void OpenInstrument(string bathPort)
        {
            Environment.SetEnvironmentVariable("MILLIK_BATH_PORT", bathPort);
            SerialInterface.Instance.Close();
            SerialInterface.Instance.IsEmulating = false;
            SerialInterface.Instance.Open();
            Configuration.Instance.SetToDefault(null);
            Configuration.Instance.AllChannels.ForEach(c => c.SetUnitFormats());
        }

        internal static SelectionMenu Menu(SettingsPanel panel)
        {
            return (SelectionMenu)typeof(SettingsPanel).GetField("settingsMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        }

        // Pumps the form messages until the condition holds; false after ten seconds.
        internal static bool Wait(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000)
                {
                    return false;
                }

                Application.DoEvents();
                Thread.Sleep(20);
            }

            return true;
        }
    }

    // stubs/bath.py on a pty linked from Port, its standard output kept line by line.
    internal sealed class BathStandIn : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public BathStandIn(bool monitor)
        {
            string root = Path.GetDirectoryName(new Uri(typeof(BathStandIn).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(root, "stubs", "bath.py")))
            {
                root = Path.GetDirectoryName(root);
            }

            Port = "/tmp/millik-test-bath-" + Process.GetCurrentProcess().Id;
            ProcessStartInfo start = new ProcessStartInfo("python3", string.Format("\"{0}\" {1}{2}", Path.Combine(root, "stubs", "bath.py"), Port, monitor ? " --monitor" : ""));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                {
                    lock (lines)
                    {
                        lines.Add(e.Data);
                    }
                }
            };
            process.BeginOutputReadLine();
            Assert.True(BathTests.Wait(() => Lines.Any(l => l.Contains(" bath on "))), "the bath stand-in did not start");
        }

        public string Port { get; private set; }

        public string[] Lines
        {
            get
            {
                lock (lines)
                {
                    return lines.ToArray();
                }
            }
        }

        // The setpoints the stand-in received, in order.
        public double[] Setpoints
        {
            get { return Lines.Where(l => l.Contains(" SETPOINT ")).Select(l => double.Parse(l.Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture)).ToArray(); }
        }

        // The process values the stand-in answered as the controller (1) or the monitor (2).
        public double[] Readings(int slave)
        {
            string read = string.Format("slave {0} read 2 register(s) at 0x8002 (pv ", slave);
            return Lines.Where(l => l.Contains(read)).Select(l => double.Parse(l.Substring(l.IndexOf(read) + read.Length).Split(',')[0], System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }

        public void Signal(string name)
        {
            Process.Start("kill", "-" + name + " " + process.Id).WaitForExit();
        }

        public void Dispose()
        {
            Signal("CONT");
            Signal("TERM");
            process.WaitForExit(5000);
        }
    }
}
