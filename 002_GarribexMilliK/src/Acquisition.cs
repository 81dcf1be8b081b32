/*
 * Runs one background loop that reads every enabled channel of the shared configuration, averages
 * a set number of readings per channel and raises Measurement once per channel per cycle. The same
 * loop polls the remote interface on each pass. Entering remote mode suspends sampling and shows a
 * RemoteForm driven by the command handler; returning to local closes that form, raises Local and
 * resumes sampling. Start launches the thread and Stop asks it to end. Suspend and Resume let
 * other code pause sampling through volatile flags that the thread checks between readings.
 */
using System;
using System.Threading;
using Garribex.MilliK.Events;
using Garribex.MilliK.Instrument;
using Garribex.MilliK.Remote;

namespace Garribex.MilliK
{
    public class Acquisition
    {
        /// <summary>
        /// Created once by the static constructor, so every caller of Instance shares these flags
        /// and events.
        /// </summary>
        static readonly Acquisition _instance;

        readonly Configuration _configuration;

        readonly CommandHandler _commandHandler;

        /// <summary>
        /// Set by Start and cleared by the thread when its loop exits.
        /// </summary>
        volatile bool _running;

        System.Diagnostics.Stopwatch _acquisitionStart;

        volatile bool _stopping;
        /// <summary>
        /// _suspend asks the thread to pause. _isSuspended is the thread's reply that it has
        /// reached a pause point, and Suspend waits for that reply.
        /// </summary>
        volatile bool _suspend;
        volatile bool _isSuspended;

        /// <summary>
        /// Both events are raised on the acquisition thread, not on the thread that called Start.
        /// </summary>
        public event EventHandler<MeasurementEventArgs> Measurement;
        public event EventHandler Local;

        static Acquisition()
        {
            _instance = new Acquisition();
        }

        Acquisition()
        {
            _configuration = Configuration.Instance;

            _commandHandler = new CommandHandler(_configuration, new MilliKRemote(), false);

        }

        public static Acquisition Instance
        {
            get
            {
                return _instance;
            }
        }

        public bool Running
        {
            get
            {
                return _running;
            }
        }

        public void Start()
        {
            // Elapsed times in Measurement are counted from this point, so they restart each time
            // Start is called; the clock is set, and a Stop still to come is cleared, before the
            // thread can read them.
            _acquisitionStart = System.Diagnostics.Stopwatch.StartNew();
            _stopping = false;

            Thread thread = new Thread(AcquisitionThread){Name = "Acquisition Thread"};
            thread.Start();
            _running = true;
        }

        public void Stop()
        {
            // Only sets the flag, so Stop returns before the thread ends. The loop sees the flag
            // at the top of its next pass, so a cycle in progress still finishes and publishes its
            // measurements unless a suspend interrupts it.
            _stopping = true;
        }

        public void Suspend()
        {
            _suspend = true;
            // Waits for the thread to report that it has paused, polling every 100 ms and pumping
            // Windows messages so a UI-thread caller stays responsive. Only the acquisition thread
            // sets _isSuspended, so this needs that thread to be running.
            while (!_isSuspended)
            {
                Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public void Resume()
        {
            // Clearing both flags lets the thread sample again on its next pass. Clearing
            // _isSuspended also means a later Suspend waits for a fresh acknowledgement.
            _suspend = false;
            _isSuspended = false;
        }

        void AcquisitionThread()
        {
            // The per-channel working arrays are sized once from the channel count when the thread
            // starts, then reused every cycle.
            double[] sum = new double[_configuration.Channels.Count];
            double[] raw = new double[_configuration.Channels.Count];
            int[] n = new int[_configuration.Channels.Count];
            bool[] enabled = new bool[_configuration.Channels.Count];
            int[] samples = new int[_configuration.Channels.Count];
            Units[] units = new Units[_configuration.Channels.Count];
            Thermometer[] thermometer = new Thermometer[_configuration.Channels.Count];
            // The remote form is created and shown on this thread, which is why the loop pumps
            // messages with DoEvents while in remote mode.
            Forms.RemoteForm remoteControlForm = null;

            while (!_stopping)
            {
                // Remote state is polled on every pass, including while suspended, so a return to
                // local can end a suspension that remote mode started.
                bool isRemote = _commandHandler.Remote.GetIsRemote();
                ControlMode mode = isRemote ? ControlMode.Remote : ControlMode.Local;
                if (isRemote)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                
                if (mode != _commandHandler.ControlMode)
                {
                    switch (mode)
                    {
                        case ControlMode.Local:
                            _commandHandler.SetLocal();
                            
                            if (Local != null)
                            {
                                Local(this, EventArgs.Empty);
                            }

                            if (remoteControlForm != null)
                            {
                                remoteControlForm.Close();
                                remoteControlForm.Dispose();
                                remoteControlForm = null;
                            }

                            // Clears the suspension the remote branch set on entry. It also clears
                            // any suspension requested through Suspend.
                            if (_isSuspended)
                            {
                                Resume();
                            }
                            break;

                        case ControlMode.Remote:
                            _commandHandler.SetRemote();

                            // Setting _isSuspended here marks the pause at once, without waiting
                            // for the check below, so a concurrent Suspend caller stops waiting.
                            _isSuspended = true;
                            _suspend = true;

                            remoteControlForm = new Forms.RemoteForm(_commandHandler);
                            remoteControlForm.Show();
                            remoteControlForm.BringToFront();
                            System.Windows.Forms.Application.DoEvents();
                            break;
                    }
                }
                
                if (_suspend)
                {
                    // While paused, the loop idles in 500 ms steps, acknowledging the pause and
                    // still checking for Stop and for mode changes.
                    _isSuspended = true;
                    Thread.Sleep(500);
                    continue;
                }

                
                // Channel settings are snapshotted at the start of each cycle, so a change made
                // mid-cycle cannot alter the enabled state, units or thermometer used for readings
                // already summed.
                int maxSamples = 0;
                for (int ch = 0; ch < _configuration.Channels.Count; ch++)
                {
                    sum[ch] = 0;
                    raw[ch] = 0;
                    n[ch] = 0;
                    Channel channel = _configuration.Channels[ch];
                    enabled[ch] = channel.IsEnabled;
                    samples[ch] = channel.Samples;
                    units[ch] = channel.Units;
                    thermometer[ch] = channel.Thermometer;
                    maxSamples = Math.Max(maxSamples, samples[ch]);
                }

                DateTime t = DateTime.Now;
                // Sampling is interleaved: each outer pass takes one reading from every enabled
                // channel that still needs one. So a channel with Samples 2 stops after two
                // passes, while a channel with Samples 5 continues through pass 5.
                for (int sample = 0; sample < maxSamples; sample++)
                {
                    if (_suspend)
                    {
                        break;
                    }

                    for (int channel = 0; channel < _configuration.Channels.Count; channel++)
                    {
                        if (_suspend)
                        {
                            break;
                        }

                        Channel c = _configuration.Channels[channel];
                        if (enabled[channel])
                        {
                            // Samples can only shrink mid-cycle. If the live value drops below the
                            // snapshot, the snapshot and maxSamples are lowered so the extra
                            // readings are skipped. An increase waits until the next cycle.
                            if (c.Samples < samples[channel])
                            {
                                samples[channel] = c.Samples;
                                maxSamples = 0;
                                for (int ch = 0; ch < _configuration.Channels.Count; ch++)
                                {
                                    maxSamples = Math.Max(maxSamples, samples[ch]);
                                }
                            }
                            if (sample < samples[channel])
                            {
                                ReadingResult reading = c.GetReading(thermometer[channel], units[channel],false);
                                if (reading.HasValue)
                                {
                                    sum[channel] += reading.Reading;
                                    raw[channel] += reading.RawReading;
                                }
                                else
                                {
                                    // A failed reading makes the sums NaN, and NaN plus anything
                                    // stays NaN, so that channel's whole cycle is reported as NaN.
                                    sum[channel] = Double.NaN;
                                    raw[channel] = Double.NaN;
                                }
                                n[channel]++;
                            }
                        }
                    }
                }

                // A suspend that arrives mid-cycle discards the partial sums instead of publishing
                // them.
                if (_suspend)
                {
                    continue;
                }

                // The timestamp t was taken before sampling began, while elapsed is measured after
                // sampling ends.
                double elapsed = _acquisitionStart.ElapsedMilliseconds / 1000.0;
                if (Measurement != null)
                {
                    for (int channel = 0; channel < _configuration.Channels.Count; channel++)
                    {
                        if (enabled[channel])
                        {
                            double value;
                            if (Double.IsNaN(sum[channel]))
                            {
                                value = Double.NaN;
                            }
                            else
                            {
                                // Average of the n readings: for example, readings 10, 11 and 12
                                // give 33 / 3 = 11. A channel with Samples 0 has n equal to 0, so
                                // 0 / 0 yields NaN.
                                value = sum[channel] / n[channel];
                            }
                            double value_raw;
                            if (Double.IsNaN(raw[channel]))
                            {
                                value_raw = Double.NaN;
                            }
                            else
                            {
                                value_raw = raw[channel] / n[channel];
                            }


                            Measurement(this, new MeasurementEventArgs(channel, t, elapsed, value_raw, value, units[channel], thermometer[channel]));
                        }
                    }
                }
                
                Thread.Sleep(10);
            }

            // Running reports false once the thread has left its loop.
            _running = false;
            _stopping = false;
        }
    }
}
