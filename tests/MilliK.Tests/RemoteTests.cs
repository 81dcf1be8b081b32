/*
 * Tests the remote command interface over TCP on a fixed local port. One test talks to a
 * CommandHandler of its own and checks replies, errors and the saved configuration. The other goes
 * through Acquisition and checks that a command suspends sampling until LOCAL or the Local key on
 * RemoteForm resumes it. The constructor snapshots the configuration files, sets the port and
 * opens the serial interface when it isn't open yet, and Dispose undoes each of these.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garribex.MilliK.Events;
using Garribex.MilliK.Forms;
using Garribex.MilliK.Instrument;
using Garribex.MilliK.Remote;
using Xunit;

namespace Garribex.MilliK.Tests
{
    /// <summary>
    /// Remote commands from a TCP client through the measurement stand-in's postbox, as
    /// SerialInterface.Open starts it; the configuration files the commands save are put back.
    /// </summary>
    public class RemoteTests : IDisposable
    {
        /// <summary>
        /// The client connects to this port, and the constructor hands the same number to the
        /// program through MILLIK_REMOTE_PORT.
        /// </summary>
        const int Port = 15799;

        readonly string[] _files = { DeviceDetails.ConfigurationPath, DeviceDetails.ConfigurationBackupPath };
        readonly byte[][] _saved;
        /// <summary>
        /// True only when the interface was not open yet, so this class opens and closes it itself
        /// and leaves an interface that was already open as it found it.
        /// </summary>
        readonly bool _opened = !SerialInterface.Instance.IsInitialised;

        public RemoteTests()
        {
            Directory.CreateDirectory(DeviceDetails.MilliKFolder);
            // Snapshot of each file, null where the file didn't exist; Dispose writes the bytes
            // back or deletes a file the tests created.
            _saved = _files.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
            // Set before Open is called, so the port is already known when the postbox starts.
            Environment.SetEnvironmentVariable("MILLIK_REMOTE_PORT", Port.ToString());
            Configuration.Instance.SetToDefault();
            if (_opened)
            {
                SerialInterface.Instance.Open();
            }
        }

        public void Dispose()
        {
            Wrapper.SetLocal();
            if (_opened)
            {
                SerialInterface.Instance.Close();
            }
            for (int i = 0; i < _files.Length; i++)
            {
                if (_saved[i] != null)
                {
                    File.WriteAllBytes(_files[i], _saved[i]);
                }
                else if (File.Exists(_files[i]))
                {
                    File.Delete(_files[i]);
                }
            }
        }

        [Fact]
        public void CommandHandlerAnswersQueriesSettersAndErrorsFromThePostbox()
        {
            var handler = new CommandHandler(Configuration.Instance, new MilliKRemote(), false);
            // Remote for the length of the test; the finally block returns to local so later tests
            // don't start in remote.
            handler.SetRemote();
            try
            {
                using (var client = new Client())
                {
                    // Setters answer nothing; the query after them sees what they did.
                    client.Send("CREATE_PROBE Remote-Test");
                    client.Send("NAME 1 Remote-PRT");
                    Assert.Equal("Remote-PRT", client.Ask("NAME? 1"));
                    Assert.Equal("Error: Probe does not exist", client.Ask("NAME? 2"));
                    Assert.Equal("Error: Command 'FOO' is unrecognised", client.Ask("FOO"));

                    // An error longer than the 64-byte postbox still gets its reply, and the link goes on.
                    Assert.StartsWith("Error: Minimum temperature must always be less than", client.Ask("MINIMUM 1 5000"));
                    client.Send("CONVERSION 1 ITS90");
                    // FIND_PROBE? answers with the probe's number, so the renamed probe is still
                    // probe 1.
                    Assert.Equal("1", client.Ask("FIND_PROBE? Remote-PRT"));

                    // A query answers for a probe that a channel uses, which setters refuse.
                    Configuration.Instance.Channels[0].ThermometerName = "Remote-PRT";
                    // The channel now uses the probe, and the query still answers with its stored
                    // form.
                    Assert.Equal("T<WTP", client.Ask("ITS90_FORM? 1"));
                }

                // Checked after the client has closed: the setters wrote the renamed probe to the
                // configuration file, which Dispose then puts back.
                Assert.Contains("<name>Remote-PRT</name>", File.ReadAllText(DeviceDetails.ConfigurationPath));
            }
            finally
            {
                handler.SetLocal();
            }
        }

        [Fact]
        public void ACommandSuspendsSamplingBehindRemoteFormAndLocalResumesIt()
        {
            var acquisition = Acquisition.Instance;
            // The acquisition's own private handler, read by reflection so that its mode can be
            // checked after Stop and reset in finally.
            var handler = (CommandHandler)typeof(Acquisition).GetField("_commandHandler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(acquisition);
            int measurements = 0;
            int locals = 0;
            // Both events come from the acquisition thread, so the counters are changed with
            // Interlocked.
            EventHandler<MeasurementEventArgs> onMeasurement = (s, e) => Interlocked.Increment(ref measurements);
            EventHandler onLocal = (s, e) => Interlocked.Increment(ref locals);
            acquisition.Measurement += onMeasurement;
            acquisition.Local += onLocal;
            acquisition.Start();
            try
            {
                using (var client = new Client())
                {
                    // Sampling must already be running before the first command, or the suspension
                    // check below would prove nothing.
                    Wait(() => measurements > 0);

                    // The LOCAL command, then the Local key on RemoteForm.
                    for (int pass = 1; pass <= 2; pass++)
                    {
                        // Each pass starts with a command, which puts RemoteForm up and suspends
                        // sampling.
                        Assert.Equal("0", client.Ask("COUNT?"));
                        RemoteForm form = Wait(() => Application.OpenForms.OfType<RemoteForm>().FirstOrDefault());
                        // No measurement may arrive during a second of waiting while the form is
                        // up.
                        int suspended = measurements;
                        Thread.Sleep(1000);
                        Assert.Equal(suspended, measurements);

                        if (pass == 1)
                        {
                            client.Send("LOCAL");
                        }
                        else
                        {
                            // RemoteForm lives on the acquisition thread, which pumps its messages.
                            MethodInfo local = typeof(RemoteForm).GetMethod("OnLocal", BindingFlags.Instance | BindingFlags.NonPublic);
                            // Invoke runs OnLocal on the form's own thread rather than on the test
                            // thread.
                            form.Invoke(new Action(() => local.Invoke(form, null)));
                        }

                        // pass doubles as the expected count of Local events, one for each pass,
                        // and the form must also have closed.
                        Wait(() => locals == pass && !Application.OpenForms.OfType<RemoteForm>().Any());
                        // Sampling resumes after either way back to local.
                        Wait(() => measurements > suspended);
                    }
                }

                // Back in local the command thread has ended, so quitting ends the process.
                acquisition.Stop();
                Wait(() => !acquisition.Running);
                Assert.Equal(ControlMode.Local, handler.ControlMode);
            }
            finally
            {
                // Runs even when an assertion fails: local mode, acquisition stopped, and both
                // handlers removed from the singleton so that later tests count nothing.
                handler.SetLocal();
                acquisition.Stop();
                Wait(() => !acquisition.Running);
                acquisition.Measurement -= onMeasurement;
                acquisition.Local -= onLocal;
            }
        }

        /// <summary>
        /// Polls every 100 ms, up to 100 times (about 10 s), and returns the first value that isn't
        /// default(T): true for a bool, or non-null for a reference such as the RemoteForm lookup.
        /// </summary>
        static T Wait<T>(Func<T> condition)
        {
            for (int i = 0; i < 100; i++)
            {
                T value = condition();
                if (!Equals(value, default(T)))
                {
                    return value;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("The condition did not come true within 10 s.");
        }

        /// <summary>
        /// A plain TCP client on the remote port: one line per command, replies read as lines.
        /// </summary>
        sealed class Client : IDisposable
        {
            readonly TcpClient _client = new TcpClient();
            readonly StreamReader _reader;
            readonly StreamWriter _writer;

            public Client()
            {
                _client.Connect("127.0.0.1", Port);
                // A reply that never comes makes ReadLine throw after 5 s, so the test run doesn't
                // hang.
                _client.ReceiveTimeout = 5000;
                _reader = new StreamReader(_client.GetStream());
                // AutoFlush sends each command as soon as it is written, and every command ends
                // with a bare "\n".
                _writer = new StreamWriter(_client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            }

            public void Send(string line)
            {
                _writer.WriteLine(line);
            }

            /// <summary>
            /// The reply line without its "\r\n".
            /// </summary>
            public string Ask(string line)
            {
                Send(line);
                // ReadLine drops the line ending, so a reply compares equal to its bare text.
                return _reader.ReadLine();
            }

            public void Dispose()
            {
                _client.Close();
            }
        }
    }
}
