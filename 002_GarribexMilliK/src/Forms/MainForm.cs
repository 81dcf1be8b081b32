/*
 * Runs the instrument's main screen: a bottom bar of four buttons swaps a single content panel
 * (graph, numeric, settings or instrument) inside the main area. On load it checks the version
 * reported by the firmware loader, opens the serial link, finds scanners, loads the configuration
 * with backup and default fallbacks, and then starts acquisition. Measurement and setpoint events
 * can arrive off the UI thread and are marshalled onto it with Invoke. Each reading goes to its
 * channel and the visible panel; once every enabled channel has reported, virtual channels are
 * recalculated and, while logging, one CSV row is written. Logging starts on a panel's StartSave
 * event and ends on StopSave, and while it runs the settings and instrument screens are refused.
 */
namespace Garribex.MilliK.Forms
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using Garribex.MilliK.Events;
    using Garribex.MilliK.Instrument;
    using Garribex.MilliK.Update;
    using Garribex.MilliKControls;

    /// <summary>
    /// Full-screen form with no border or control box. It owns the current content panel and all
    /// log-file state, and the acquisition and setpoint events feed into it.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Shared acquisition singleton. OnLoad subscribes to its Measurement event and starts it,
        /// and OnClosing stops it and waits for it to finish.
        /// </summary>
        private readonly Acquisition acquisition = Acquisition.Instance;
        /// <summary>
        /// Mode whose panel is currently shown. SetSelectedMode reads it to tear down the old panel
        /// before it overwrites it with the new mode.
        /// </summary>
        private SelectedMode selectedMode;
        private Panel navigationPanel;
        private Panel mainPanel;
        private CommandButton singleButton;
        private CommandButton multiButton;
        private CommandButton instrumentButton;
        private CommandButton settingsButton;
        /// <summary>
        /// Only panel held in mainPanel. SetSelectedMode removes and disposes it before creating
        /// the next one, and it is cast to IDataPanel to forward measurements.
        /// </summary>
        private UserControl currentPanel;
        /// <summary>
        /// True from a successful OnStartSave until OnStopSave. While it is true, OnMeasurement
        /// writes rows and the settings and instrument screens cannot be opened.
        /// </summary>
        private bool logging;
        private DateTime logStart;
        private StreamWriter logFile;
        private Stopwatch logStopwatch;
        /// <summary>
        /// Running total of characters written in data rows, excluding newlines. Zero marks that
        /// the next row is the first, and OnStopSave stores the total with the longest log.
        /// </summary>
        private long logBytes;
        /// <summary>
        /// Stopwatch seconds captured at the first data row, so elapsed times in the log start at
        /// 0.00.
        /// </summary>
        private double logTimeOffset;
        private string logFileName = string.Empty;
        /// <summary>
        /// Last setpoint status text is kept here so that a settings panel opened later can show it
        /// straight away.
        /// </summary>
        private string setpointStatus = "Stopped";
        /// <summary>
        /// Channel selections are remembered across panel switches. Switching between graph and
        /// numeric copies one selection into the other, so both views keep the same channel.
        /// </summary>
        private int selectedSingleChannel;
        private int selectedMultiChannel;
        private int selectedSettingsChannel;
        private MultiDisplayType selectedMultiDisplay;
        /// <summary>
        /// One flag per physical channel, set when that channel reports. When every enabled channel
        /// is set, a sweep is complete and all flags are cleared. It is sized in OnLoad after the
        /// configuration is read.
        /// </summary>
        private bool[] channelRead;
        private IContainer components;

        /// <summary>
        /// Replaces the designer's fixed button captions with localised text.
        /// </summary>
        public MainForm()
        {
            this.InitializeComponent();

            this.instrumentButton.Text = this.tr("Instrument");
            this.settingsButton.Text = this.tr("Settings");
            this.multiButton.Text = this.tr("Numeric");
            this.singleButton.Text = this.tr("Graph");
        }

        /// <summary>
        /// Startup order matters. The configuration must be loaded before channelRead is sized and
        /// before the first panel is built, and acquisition is started last, so measurements only
        /// arrive once everything they use is in place.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // The form is shown before the slow checks, so the dialogs below appear over it.
            this.Show();

            FirmwareLoader updater = new FirmwareLoader();
            Version current = updater.CurrentVersion;

            // A loader version below major 3 is rejected. The user is told, the software update is
            // run through an instrument panel, and the application exits before any serial port is
            // opened. A null version skips this check.
            if (current != null && current.Major < 3)
            {
                WarningDialog.Show(
                    this.tr("Incompatible version of the MeasurementSystem.dll file. Check that you have put the correct version on the USB drive and try again."),
                    this.tr("Communications Error"),
                    WarningDialogButtons.OK,
                    WarningDialogIcon.Error,
                    Localisation.Instance.strings);

                InstrumentPanel panel = new InstrumentPanel(this.Translate);
                panel.UpdateSoftware();

                Application.Exit();
                return;
            }

            SerialInterface.Instance.IsEmulating = false;
            // The port open is tried once more after a Close. If the second open fails, the form
            // closes and startup stops.
            try
            {
                SerialInterface.Instance.Open();
            }
            catch
            {
                try
                {
                    SerialInterface.Instance.Close();
                    SerialInterface.Instance.Open();
                }
                catch
                {
                    WarningDialog.Show(
                        this.tr("Unable to open communications with the measurement system."),
                        this.tr("Communications Error"),
                        WarningDialogButtons.OK,
                        WarningDialogIcon.Error,
                        Localisation.Instance.strings);
                    this.Close();
                    return;
                }
            }

            System.Collections.Generic.List<MilliScanner> scanners = null;
            try
            {
                // Null from FindScanners means scanners answered on both serial ports. Retry
                // searches again once, and Cancel leaves scanners null for SetToDefault.
                scanners = Wrapper.FindScanners();
                if (scanners == null)
                {
                    DialogResult result = WarningDialog.Show(
                        this.tr("MillisKanners detected on both serial ports.  Please connect to only one port and try again."),
                        this.tr("Finding MillisKanners"),
                        WarningDialogButtons.RetryCancel,
                        WarningDialogIcon.Error,
                        Localisation.Instance.strings);

                    if (result == DialogResult.Retry)
                    {
                        Wrapper.MilliskannerFind();
                        scanners = Wrapper.FindScanners();
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder message = new StringBuilder(this.tr("An error occurred when finding millisKanners."));
                message.AppendLine();
                message.Append(ex.Message);
                WarningDialog.Show(
                    message.ToString(),
                    this.tr("Finding MillisKanners"),
                    WarningDialogButtons.OK,
                    WarningDialogIcon.Error,
                    Localisation.Instance.strings);
            }

            // Defaults are applied first so a channel list exists. The file read below then
            // overwrites them when it succeeds.
            Configuration.Instance.SetToDefault(scanners);

            foreach (Channel channel in Configuration.Instance.Channels)
            {
                // Lost-connection events are hooked on the channels present now, after defaults
                // are set.
                channel.ScannerConnectionLost += this.OnScannerConnectionLost;
            }

            DateTime start = DateTime.Now;
            // Waits for the configuration file to appear, polling every 500 ms. Once more than 5
            // seconds have passed it gives up and lets the read below fail into the backup or
            // default path.
            while (!File.Exists(DeviceDetails.ConfigurationPath))
            {
                System.Threading.Thread.Sleep(500);

                if ((DateTime.Now - start).TotalSeconds > 5)
                {
                    break;
                }
            }

            // If the main file fails to read, the user may choose the backup file. A backup that
            // also fails, or the choice No, falls back to defaults built from the scanners found
            // earlier.
            try
            {
                Configuration.Instance.ReadFromFile(DeviceDetails.ConfigurationPath);
            }
            catch
            {
                string message = this.tr("The configuration database (milliK.xml) is corrupt.  Do you wish to load the backup database?  Click Yes to load the backup or No to set the default configuration.");
                DialogResult result = WarningDialog.Show(
                    message,
                    this.tr("Unable to Load Configuration"),
                    WarningDialogButtons.YesNo,
                    WarningDialogIcon.Error,
                    Localisation.Instance.strings);
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        Configuration.Instance.ReadFromFile(DeviceDetails.ConfigurationBackupPath);
                    }
                    catch
                    {
                        Configuration.Instance.SetToDefault(scanners);
                    }
                }
                else
                {
                    Configuration.Instance.SetToDefault(scanners);
                }
            }

            // Unit formats are refreshed on all channels, because the configuration just loaded
            // may have changed their units.
            Configuration.Instance.AllChannels.ForEach(o => o.SetUnitFormats());

            // Sized to the physical channel count only. Virtual channels are calculated from these
            // readings and are not tracked here.
            this.channelRead = new bool[Configuration.Instance.Channels.Count];

            StartUpForm form = new StartUpForm();
            // Shown modally, so the steps below wait until the start-up dialog closes.
            form.ShowDialog();

            //check calibration data
            int error = Wrapper.CalibrationIsValid();
            // A positive result means the calibration data is missing. The code shown in hex is
            // one less than the value returned, so a result of 11 is shown as A.
            if (error > 0)
            {
                string message = "\r\n";
                message += this.tr("Calibration settings were not found");
                message += "\r\n";
                message += string.Format(this.tr("(error code {0:X})"), error - 1);
                message += "\r\n\r\n";
                message += this.tr("Readings will be inaccurate");
                message += "\r\n\r\n";
                message += this.tr("Please recalibrate as soon as possible");

                WarningDialog.Show(
                    message,
                    this.tr("Instrument Not Calibrated"),
                    WarningDialogButtons.Acknowledge,
                    WarningDialogIcon.Error,
                    Localisation.Instance.strings);
            }

            // Without an initialised serial interface, only settings is usable. The graph and
            // numeric buttons are disabled, though F1/F2 still reach OnNavigationButton.
            if (SerialInterface.Instance.IsInitialised)
            {
                this.SetSelectedMode(SelectedMode.Single);
            }
            else
            {
                this.SetSelectedMode(SelectedMode.Settings);
                this.singleButton.Enabled = false;
                this.multiButton.Enabled = false;
            }

            // Subscribing before Start means no early measurement is missed.
            this.acquisition.Measurement += this.OnMeasurement;
            this.acquisition.Start();

            SetpointControl.Instance.SetpointStatusUpdate += this.OnSetpointStatusUpdate;
        }

        /// <summary>
        /// Raised by a channel when its scanner stops answering. The handler re-enters itself on
        /// the UI thread, shows the channel number, and starts a new scanner search.
        /// </summary>
        private void OnScannerConnectionLost(object sender, LostConnectionArgs eventArgs)
        {
            // Invoke is synchronous, so the calling thread waits until the dialog below has been
            // dismissed.
            if (this.InvokeRequired)
            {
                EventHandler<LostConnectionArgs> handler = this.OnScannerConnectionLost;
                object[] args = { sender, eventArgs };
                this.Invoke(handler, args);
                return;
            }

            string message = string.Format(
                this.tr("MillisKanner not responding (channel {0}).  Please check serial connection before trying again."),
                eventArgs.ChannelNumber);
            WarningDialog.Show(message, this.tr("Read Error"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);

            Wrapper.MilliskannerFind();
        }

        /// <summary>
        /// Turns setpoint progress into one status line and pushes it to the settings panel if that
        /// panel is showing. Statuses other than those listed leave the text unchanged.
        /// </summary>
        private void OnSetpointStatusUpdate(object sender, SetpointEventArgs e)
        {
            //see if this is running on a separate thread
            if (this.InvokeRequired)
            {
                EventHandler<SetpointEventArgs> handler = this.OnSetpointStatusUpdate;
                object[] args = { sender, e };
                this.Invoke(handler, args);
                return;
            }

            switch (e.Status)
            {
                case SetpointStatus.Started:
                case SetpointStatus.Executing:
                case SetpointStatus.Finishing:
                    // Example: step 2 of 5, 30 minutes at 100 gives "Step 2 of 5 for 30 min  at
                    // 100°C", using the translated pattern.
                    this.setpointStatus = string.Format(
                        this.tr("Step {0} of {1} for {2} min  at {3}°C"),
                        e.Step,
                        e.StepCount,
                        e.Minutes,
                        e.Temperature);
                    this.UpdateSetpointStatus();
                    break;

                case SetpointStatus.Stopped:
                    this.setpointStatus = this.tr("Stopped");
                    this.UpdateSetpointStatus();
                    break;
            }
        }

        /// <summary>
        /// Looks only at the first child of mainPanel. Because SetSelectedMode keeps exactly one
        /// panel there, this is the current panel. When it is not a settings panel, the text is
        /// only cached in setpointStatus.
        /// </summary>
        private void UpdateSetpointStatus()
        {
            SettingsPanel panel = this.mainPanel.Controls[0] as SettingsPanel;
            if (panel != null)
            {
                panel.UpdateSetpointStatus(this.setpointStatus);
            }
        }

        /// <summary>
        /// The acquisition is stopped before the serial port is closed, so no read is left using a
        /// closed port.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            this.acquisition.Stop();
            // Events are pumped while waiting. Measurement handlers use Invoke and block until the
            // UI thread runs them, so the acquisition thread can only finish if the UI thread
            // keeps processing.
            while (this.acquisition.Running)
            {
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }

            SerialInterface.Instance.Close();
        }

        /// <summary>
        /// Looks up the translated text for an English key in the shared localisation table.
        /// </summary>
        private string tr(string key)
        {
            return Localisation.Instance[key];
        }

        /// <summary>
        /// Routes a button, F-key or panel navigation key to a mode change. Choosing the current
        /// mode again rebuilds its panel.
        /// </summary>
        private void OnNavigationButton(object sender, EventArgs e)
        {
            // While logging, only the graph and numeric views may be opened, because settings and
            // instrument changes would alter what is being logged.
            if (this.logging)
            {
                if (sender == this.settingsButton || sender == this.instrumentButton)
                {
                    WarningDialog.Show(
                        this.tr("Instrument configuration and settings cannot be changed whilst logging"),
                        this.tr("Invalid Selection"),
                        WarningDialogButtons.OK,
                        WarningDialogIcon.Error,
                        Localisation.Instance.strings);
                    return;
                }
            }

            if (sender == this.singleButton)
            {
                this.SetSelectedMode(SelectedMode.Single);
            }
            else if (sender == this.multiButton)
            {
                this.SetSelectedMode(SelectedMode.Multi);
            }
            else if (sender == this.settingsButton)
            {
                this.SetSelectedMode(SelectedMode.Settings);
            }
            else if (sender == this.instrumentButton)
            {
                this.SetSelectedMode(SelectedMode.Instrument);
            }
        }

        /// <summary>
        /// Works in two phases. First it saves the selection from the outgoing panel, unhooks its
        /// events and resets its button to unselected (red on white). Then it disposes that panel
        /// and builds the new one, hooks it up and shows its button as selected (white on red).
        /// </summary>
        private void SetSelectedMode(SelectedMode mode)
        {
            // Switches on the old mode. The outgoing panel's handlers must be removed before it is
            // disposed.
            switch (this.selectedMode)
            {
                case SelectedMode.Single:
                    SinglePanel single = this.currentPanel as SinglePanel;
                    if (single != null)
                    {
                        // Copies the selection into the numeric view's slot as well, so switching
                        // views keeps the same channel.
                        this.selectedSingleChannel = single.SelectedChannel;
                        this.selectedMultiChannel = this.selectedSingleChannel;

                        single.NavigationKeyPressed -= this.OnNavigationKeyPressed;
                        single.StartSave -= this.OnStartSave;
                        single.StopSave -= this.OnStopSave;

                        this.singleButton.ForeColor = Color.Red;
                        this.singleButton.BackColor = Color.White;
                    }

                    break;

                case SelectedMode.Multi:
                    MultiPanel multi = this.currentPanel as MultiPanel;
                    if (multi != null)
                    {
                        this.selectedMultiChannel = multi.SelectedChannel;
                        this.selectedMultiDisplay = multi.DisplayType;
                        this.selectedSingleChannel = this.selectedMultiChannel;

                        multi.NavigationKeyPressed -= this.OnNavigationKeyPressed;
                        multi.StartSave -= this.OnStartSave;
                        multi.StopSave -= this.OnStopSave;

                        this.multiButton.ForeColor = Color.Red;
                        this.multiButton.BackColor = Color.White;
                    }

                    break;

                case SelectedMode.Settings:
                    SettingsPanel settings = this.currentPanel as SettingsPanel;
                    if (settings != null)
                    {
                        this.selectedSettingsChannel = settings.ChannelIndex;

                        // Virtual channel formats are recomputed on leaving settings, because unit
                        // or format edits made there change how they display.
                        foreach (VirtualChannel vc in Configuration.Instance.VirtualChannels)
                        {
                            vc.SetUnitFormats();
                        }

                        settings.NavigationKeyPressed -= this.OnNavigationKeyPressed;

                        this.settingsButton.ForeColor = Color.Red;
                        this.settingsButton.BackColor = Color.White;
                    }

                    break;

                case SelectedMode.Instrument:
                    InstrumentPanel instrument = this.currentPanel as InstrumentPanel;
                    if (instrument != null)
                    {
                        instrument.NavigationKeyPressed -= this.OnNavigationKeyPressed;

                        this.instrumentButton.ForeColor = Color.Red;
                        this.instrumentButton.BackColor = Color.White;
                    }

                    break;
            }

            if (this.currentPanel != null)
            {
                this.mainPanel.Controls.Remove(this.currentPanel);
                this.currentPanel.Dispose();
                this.currentPanel = null;
            }

            switch (mode)
            {
                case SelectedMode.Single:
                    // The panel is told whether logging is active, so it can show the right save
                    // state.
                    SinglePanel singlePanel = new SinglePanel(this.logging);
                    singlePanel.SelectedChannel = this.selectedSingleChannel;
                    singlePanel.OnInitialise();
                    singlePanel.Dock = DockStyle.Fill;
                    this.currentPanel = singlePanel;
                    this.mainPanel.Controls.Add(this.currentPanel);

                    singlePanel.NavigationKeyPressed += this.OnNavigationKeyPressed;
                    singlePanel.StartSave += this.OnStartSave;
                    singlePanel.StopSave += this.OnStopSave;

                    this.singleButton.ForeColor = Color.White;
                    this.singleButton.BackColor = Color.Red;

                    break;

                case SelectedMode.Multi:
                    MultiPanel multiPanel = new MultiPanel(this.logging);
                    multiPanel.SelectedChannel = this.selectedMultiChannel;
                    multiPanel.DisplayType = this.selectedMultiDisplay;
                    multiPanel.OnInitialise();
                    this.currentPanel = multiPanel;
                    this.mainPanel.Controls.Add(this.currentPanel);

                    multiPanel.NavigationKeyPressed += this.OnNavigationKeyPressed;
                    multiPanel.StartSave += this.OnStartSave;
                    multiPanel.StopSave += this.OnStopSave;

                    this.multiButton.ForeColor = Color.White;
                    this.multiButton.BackColor = Color.Red;

                    break;

                case SelectedMode.Settings:
                    // selectedMode still holds the previous mode here, because it is only updated
                    // after this switch. The graph or numeric selection carries over only when it
                    // indexes a physical channel. A virtual channel index, which is at or above
                    // Channels.Count, keeps the last settings channel.
                    switch (this.selectedMode)
                    {
                        case SelectedMode.Single:
                            if (this.selectedSingleChannel < Configuration.Instance.Channels.Count)
                            {
                                this.selectedSettingsChannel = this.selectedSingleChannel;
                            }

                            break;

                        case SelectedMode.Multi:
                            if (this.selectedMultiChannel < Configuration.Instance.Channels.Count)
                            {
                                this.selectedSettingsChannel = this.selectedMultiChannel;
                            }

                            break;
                    }

                    SettingsPanel settingsPanel = new SettingsPanel(this.selectedSettingsChannel);
                    this.mainPanel.Controls.Add(settingsPanel);
                    this.currentPanel = settingsPanel;

                    settingsPanel.NavigationKeyPressed += this.OnNavigationKeyPressed;

                    this.settingsButton.ForeColor = Color.White;
                    this.settingsButton.BackColor = Color.Red;

                    // Fills the new settings panel with the cached setpoint status. This relies on
                    // the panel having just become mainPanel's only child.
                    this.UpdateSetpointStatus();

                    break;

                case SelectedMode.Instrument:
                    // Translate is passed in so that a language change made on the instrument
                    // panel can relabel the navigation buttons.
                    InstrumentPanel instrumentPanel = new InstrumentPanel(this.Translate);
                    this.mainPanel.Controls.Add(instrumentPanel);
                    this.currentPanel = instrumentPanel;

                    instrumentPanel.NavigationKeyPressed += this.OnNavigationKeyPressed;

                    this.instrumentButton.ForeColor = Color.White;
                    this.instrumentButton.BackColor = Color.Red;
                    break;
            }

            // Updated only after the new panel exists. On the next call, the first switch uses
            // this value to tear this panel down.
            this.selectedMode = mode;

            if (this.currentPanel != null)
            {
                this.currentPanel.Focus();
            }
        }

        /// <summary>
        /// Panel navigation keys 1 to 4 map to the same four buttons, in the same order as F1 to
        /// F4.
        /// </summary>
        private void OnNavigationKeyPressed(object sender, NavigationKeyEventArgs e)
        {
            switch (e.Key)
            {
                case NavigationKey.NavigationKey1:
                    this.OnNavigationButton(this.singleButton, new System.EventArgs());
                    break;

                case NavigationKey.NavigationKey2:
                    this.OnNavigationButton(this.multiButton, new System.EventArgs());
                    break;

                case NavigationKey.NavigationKey3:
                    this.OnNavigationButton(this.settingsButton, new System.EventArgs());
                    break;

                case NavigationKey.NavigationKey4:
                    this.OnNavigationButton(this.instrumentButton, new System.EventArgs());
                    break;
            }
        }

        /// <summary>
        /// F1 to F4 select graph, numeric, settings and instrument. Other keys go to the base
        /// handler and are then marked as handled.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    this.OnNavigationButton(this.singleButton, new System.EventArgs());
                    e.Handled = true;
                    break;

                case Keys.F2:
                    this.OnNavigationButton(this.multiButton, new System.EventArgs());
                    e.Handled = true;
                    break;

                case Keys.F3:
                    this.OnNavigationButton(this.settingsButton, new EventArgs());
                    e.Handled = true;
                    break;

                case Keys.F4:
                    this.OnNavigationButton(this.instrumentButton, new EventArgs());
                    break;

                default:
                    base.OnKeyDown(e);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Callback for the instrument panel that relabels the four navigation buttons in the
        /// current language.
        /// </summary>
        private void Translate()
        {
            this.settingsButton.Text = this.tr("Settings");
            this.instrumentButton.Text = this.tr("Instrument");
            this.multiButton.Text = this.tr("Numeric");
            this.singleButton.Text = this.tr("Graph");
            // The buttons draw their own text, and a new text does not repaint them.
            this.navigationPanel.Invalidate(true);
        }

        /// <summary>
        /// Runs once per channel reading. It stores the reading and forwards it to the visible
        /// panel, rate-limits warnings, and on the last reading of a sweep computes virtual
        /// channels and writes one log row.
        /// </summary>
        private void OnMeasurement(object sender, MeasurementEventArgs e)
        {
            //see if this is running on a separate thread
            if (this.InvokeRequired)
            {
                EventHandler<MeasurementEventArgs> handler = this.OnMeasurement;
                object[] args = { sender, e };
                this.Invoke(handler, args);
                return;
            }

            // An index outside the channel list throws, is caught, leaves c null, and the reading
            // is dropped.
            Channel c = null;
            try
            {
                c = Configuration.Instance.Channels[e.ChannelIndex];
            }
            catch
            {
            }

            if (c == null)
            {
                return;
            }

            // NaN readings are not reported to the wrapper, but they are still stored on the
            // channel below.
            if (!double.IsNaN(e.Reading))
            {
                try
                {
                    Wrapper.ReportMeasurement(c.ChannelNumber, e.Reading, c.SimpleUnitsText);
                }
                catch
                {
                }
            }

            // import reading to graph/numeric display
            try
            {
                c.Log(e.Seconds, e.Reading, e.RawReading);
                // Marks the channel as reported for this sweep. If anything above or below in this
                // block throws, the catch hides it and processing carries on to the sweep check.
                this.channelRead[e.ChannelIndex] = true;

                IDataPanel panel = this.currentPanel as IDataPanel;
                if (panel != null)
                {
                    panel.OnNewMeasurement(e);
                }

                // check range
                if (c.IsPhysical && c.MinutesSinceLastRangeWarning > 4.0)
                {
                    this.ValidateChannelRange(e);
                }

                // check calibration date
                if (c.MinutesSinceLastCalibrationDueWarning > 30.0 && !c.Thermometer.IsGeneric
                    && c.Thermometer.CalibrationDue < DateTime.Now)
                {
                    string message = string.Format(
                        this.tr("The calibration for the thermometer on channel {0} was due on {1}"),
                        c.ChannelNumber,
                        c.Thermometer.CalibrationDue.ToString(Configuration.Instance.DateFormat));
                    WarningDialog.Show(
                        message,
                        this.tr("Calibration Due"),
                        WarningDialogButtons.OK,
                        WarningDialogIcon.Warning,
                        Localisation.Instance.strings);

                    c.TimeOfLastCalibrationDueWarning = DateTime.Now;
                }
            }
            catch
            {
            }

            // do this after all channel readings have been done
            Configuration configuration = Configuration.Instance;
            System.Collections.Generic.List<Channel> channels = configuration.Channels;

            bool allChannelsRead = true;
            int channelIndex;
            // Stops at the first enabled channel not yet read. Disabled channels never hold up a
            // sweep.
            for (channelIndex = 0; channelIndex < channels.Count; channelIndex++)
            {
                if (!this.channelRead[channelIndex] && channels[channelIndex].IsEnabled)
                {
                    allChannelsRead = false;
                    break;
                }
            }

            if (allChannelsRead)
            {
                // update calculated readings
                System.Collections.Generic.List<VirtualChannel> virtualChannels = configuration.VirtualChannels;

                IDataPanel panel = this.currentPanel as IDataPanel;

                // Virtual channel readings get display indices after the physical channels. With 3
                // physical channels, the first virtual channel is index 3, the next 4.
                int index = Configuration.Instance.Channels.Count;
                foreach (VirtualChannel virtualChannel in virtualChannels)
                {
                    // Each virtual channel is recalculated on every complete sweep, even when no
                    // data panel is showing.
                    virtualChannel.OnNewReadings(e.Seconds);

                    // update the display
                    if (panel != null)
                    {
                        MeasurementEventArgs measurement = new MeasurementEventArgs(
                            index++,
                            e.Time,
                            e.Seconds,
                            virtualChannel.LastRawReading,
                            virtualChannel.LastReading,
                            virtualChannel.Units,
                            null);

                        panel.OnNewMeasurement(measurement);
                    }
                }

                if (this.logging)
                {
                    Stopwatch log = this.logStopwatch;

                    StringBuilder output = new StringBuilder();

                    // get seconds
                    double seconds = log.ElapsedMilliseconds / 1000.0;
                    // The first row fixes the time origin. If the stopwatch reads 12.34 s at the
                    // first row, that row shows 0.00 and a row at 13.84 s shows 1.50.
                    if (this.logBytes == 0)
                    {
                        this.logTimeOffset = seconds;
                    }

                    output.Append((seconds - this.logTimeOffset).ToString("F2") + ",");

                    // get date
                    DateTime currentTime = DateTime.Now;
                    output.Append(currentTime.ToString(Configuration.Instance.DateFormat));
                    output.Append(" ");
                    output.Append(currentTime.ToString("HH:mm:ss") + ",");

                    // Setpoint columns (setpoint, controller, indicator) appear only when a
                    // setpoint profile exists. A NaN indicator gives an empty field, so column
                    // positions stay the same.
                    if (Configuration.Instance.SetpointProfile != null)
                    {
                        output.AppendFormat("{0:F2},", SetpointControl.Instance.CurrentSetpoint);
                        output.AppendFormat("{0:F2},", SetpointControl.Instance.ControllerTemperature);

                        double indicator = SetpointControl.Instance.IndicatorTemperature;
                        if (!double.IsNaN(indicator))
                        {
                            output.AppendFormat("{0:F2},", indicator);
                        }
                        else
                        {
                            output.Append(",");
                        }
                    }

                    // get readings
                    foreach (Channel channel in channels)
                    {
                        // A disabled channel still gets an empty field, so each channel keeps its
                        // column.
                        output.Append(channel.IsEnabled ? channel.LoggedReadingText + "," : ",");
                    }

                    // Removes the trailing comma. A comma always follows the time, so the row is
                    // never empty here.
                    output.Length--;
                    this.logBytes += output.Length;

                    try
                    {
                        this.logFile.WriteLine(output.ToString());
                        // Flushed on every row, so the file stays complete up to the last reading
                        // if the storage is removed.
                        this.logFile.Flush();
                    }
                    catch
                    {
                        string message = this.tr("An error occurred while saving to the log file.");
                        // File names under "\Hard Disk" get extra text pointing to removable
                        // storage.
                        if (this.logFileName.StartsWith("\\Hard Disk"))
                        {
                            message += this.tr("Has the USB device been removed or is out of space?") + "\r\n\r\n"
                                       + this.tr("Logging has been aborted");
                        }

                        WarningDialog.Show(
                            message,
                            this.tr("Error Saving Log"),
                            WarningDialogButtons.OK,
                            WarningDialogIcon.Error,
                            Localisation.Instance.strings);

                        IDataPanel currentDataPanel = this.currentPanel as IDataPanel;
                        if (currentDataPanel != null)
                        {
                            // Asks the visible data panel to stop the log. When no data panel is
                            // showing, nothing is stopped here.
                            currentDataPanel.StopLog();
                        }
                    }
                }

                // Clears the flags so the next sweep starts fresh. This happens whether or not
                // logging is on.
                for (int i = 0; i < this.channelRead.Length; i++)
                {
                    this.channelRead[i] = false;
                }
            }
        }

        /// <summary>
        /// Converts the reading to Celsius and checks it first against the thermometer's limits,
        /// then against the range of the conversion coefficients. At most one warning is shown per
        /// call. Only channel indices 0 to 2 are accepted; a larger index throws, which the
        /// caller's surrounding catch absorbs.
        /// </summary>
        private void ValidateChannelRange(MeasurementEventArgs e)
        {
            if (e.ChannelIndex > 2)
            {
                throw new Exception(this.tr("Can only check the range on channels 1 - 3"));
            }

            if (e.Thermometer.Conversion == null)
            {
                // can't check range without a conversion
                return;
            }

            double temperature;
            // Electrical units (ohms, mV, mA) go through the thermometer's conversion. F and K are
            // converted arithmetically and C is used as it is. Any other unit throws.
            switch (e.Units)
            {
                case Units.Ohms:
                case Units.mV:
                case Units.mA:
                    temperature = e.Thermometer.Conversion.ToTemperature(e.Reading);
                    break;

                case Units.F:
                    temperature = Conversion.TemperatureConversion.FahrenheitToCelsius(e.Reading);
                    break;

                case Units.K:
                    temperature = Conversion.TemperatureConversion.KelvinToCelsius(e.Reading);
                    break;

                case Units.C:
                    temperature = e.Reading;
                    break;

                default:
                    throw new Exception(this.tr("Unknown unit") + " " + e.Units);
            }

            // A NaN temperature, for example from a failed conversion, skips both checks.
            if (!double.IsNaN(temperature))
            {
                if (temperature < e.Thermometer.MinimumTemperature || temperature > e.Thermometer.MaximumTemperature)
                {
                    // thermometer returned an out of range reading
                    Channel c = Configuration.Instance.Channels[e.ChannelIndex];
                    string celsiusReading = temperature.ToString(c.LastReadingFormat);
                    string minimumTemperature = c.Thermometer.MinimumTemperature.ToString(c.LastReadingFormat);
                    string maximumTemperature = c.Thermometer.MaximumTemperature.ToString(c.LastReadingFormat);
                    // The three translated pieces are joined first and then formatted once, so
                    // placeholders {0} to {3} may sit in any piece.
                    string message = this.tr("Channel {0} is returning a temperature of {1}°C") + "\r\n\r\n"
                                     + this.tr("This is outside its operating range of") + "\r\n\r\n"
                                     + this.tr("{2}°C to {3}°C");
                    string warning = string.Format(message, c.ChannelNumber, celsiusReading, minimumTemperature, maximumTemperature);
                    WarningDialog.Show(
                        warning,
                        this.tr("Channel Range Error"),
                        WarningDialogButtons.OK,
                        WarningDialogIcon.Error,
                        Localisation.Instance.strings);

                    c.TimeOfLastRangeWarning = DateTime.Now;
                    // Returns after the limit warning, so the coefficient warning cannot also
                    // appear for the same reading.
                    return;
                }

                Conversion.TemperatureConversion c2 = e.Thermometer.Conversion;

                // Allows 2.0 °C beyond the coefficient range. For coefficients covering 0 to 100
                // °C, a warning appears only below -2.0 or above 102.0.
                if (temperature < c2.MinimumTemperature - 2.0 || temperature > c2.MaximumTemperature + 2.0)
                {
                    // out of range of conversion coefficients
                    Channel c = Configuration.Instance.Channels[e.ChannelIndex];
                    string celsiusReading = temperature.ToString(c.LastReadingFormat);
                    string minimumTemperature = c2.MinimumTemperature.ToString(c.LastReadingFormat);
                    string maximumTemperature = c2.MaximumTemperature.ToString(c.LastReadingFormat);
                    string message = this.tr("Channel {0} is returning a temperature of {1}°C") + "\r\n\r\n"
                                     + this.tr("This is outside the range of") + "\r\n\r\n"
                                     + this.tr("{2}°C to {3}°C covered by the conversion coefficients");
                    string warning = string.Format(message, c.ChannelNumber, celsiusReading, minimumTemperature, maximumTemperature);

                    WarningDialog.Show(
                        warning,
                        this.tr("Channel Range Warning"),
                        WarningDialogButtons.OK,
                        WarningDialogIcon.Error,
                        Localisation.Instance.strings);

                    c.TimeOfLastRangeWarning = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Writes a 27-row header describing the instrument, each channel and its thermometer. It
        /// then opens logging state. Any failure closes the file, sets e.Cancel so the panel does
        /// not start saving, and tells the user.
        /// </summary>
        private void OnStartSave(object sender, StartSaveEventArgs e)
        {
            try
            {
                bool addSetpointColumn = Configuration.Instance.SetpointProfile != null;

                this.logFileName = e.FileName;

                Configuration configuration = Configuration.Instance;
                // Column 0 holds row labels and column 1 the start date and time. Three setpoint
                // columns follow when a profile exists, then one column per channel. With 4
                // channels and no profile that makes 6 columns, with channel 0 in column 2; with a
                // profile it makes 9, with channel 0 in column 5.
                int numberOfColumns = 2 + configuration.Channels.Count;

                if (addSetpointColumn)
                {
                    numberOfColumns += 3;
                }

                string[,] output = new string[27, numberOfColumns];

                output[0, 0] = string.Empty;
                output[1, 0] = "Instrument Name";
                output[2, 0] = "Serial Number";
                output[3, 0] = "Firmware Version";
                output[4, 0] = "Software Version";
                output[5, 0] = string.Empty;
                output[6, 0] = "Enabled";
                output[7, 0] = "Range";
                output[8, 0] = "Units";
                output[9, 0] = "Current/mA";
                output[10, 0] = "Reference Junction";
                output[11, 0] = "Samples per Reading";
                output[12, 0] = "Readings in Stats";
                output[13, 0] = string.Empty;
                output[14, 0] = "Thermometer";
                output[15, 0] = "Type";
                output[16, 0] = "Manufacturer";
                output[17, 0] = "Model";
                output[18, 0] = "Serial Number";
                output[19, 0] = "Recalibration Date";
                output[20, 0] = "Minimum Temperature";
                output[21, 0] = "Maximum Temperature";
                output[22, 0] = "Temperature Conversion";
                output[23, 0] = string.Empty;
                output[24, 0] = "Start Date";
                output[25, 0] = "Start Time";
                output[26, 0] = "Elapsed Time/s";
                output[26, 1] = "Date and Time";

                Version version = Assembly.GetExecutingAssembly().GetName().Version;

                int index;
                // The first three channels belong to the instrument itself, so they show its name,
                // serial number, firmware and this assembly's version to three parts. This loop
                // requires at least three channels.
                for (index = 0; index < 3; index++)
                {
                    int columnIndex = index + 2;

                    if (addSetpointColumn)
                    {
                        columnIndex += 3;
                    }

                    output[0, columnIndex] = configuration.Channels[index].Name;
                    output[1, columnIndex] = SerialInterface.Instance.InstrumentName;
                    output[2, columnIndex] = SerialInterface.Instance.SerialNumber;
                    output[3, columnIndex] = SerialInterface.Instance.FirmwareVersion;
                    output[4, columnIndex] = version.ToString(3);
                }

                for (index = 3; index < configuration.Channels.Count; index++)
                {
                    int columnIndex = index + 2;

                    if (addSetpointColumn)
                    {
                        columnIndex += 3;
                    }

                    // Channels from index 3 on belong to scanners. The scanner index is the tens
                    // digit of the channel number minus one, so channel number 21 uses
                    // MilliScanners[1].
                    int msIndex = (configuration.Channels[index].ChannelNumber / 10) - 1;
                    MilliScanner ms = configuration.MilliScanners[msIndex];

                    output[0, columnIndex] = configuration.Channels[index].Name;
                    output[1, columnIndex] = "millisKanner";
                    output[2, columnIndex] = ms.SerialNumber;
                    output[3, columnIndex] = ms.FirmwareVersion;
                    output[4, columnIndex] = "n/a";
                }

                if (addSetpointColumn)
                {
                    // With a profile these headings overwrite the "Date and Time" heading in
                    // column 1 and fill columns 2 and 3.
                    output[26, 1] = "Setpoint Temperature/°C";
                    output[26, 2] = "Controller Temperature/°C";
                    output[26, 3] = "Indicator Temperature/°C";
                }

                for (index = 0; index < configuration.Channels.Count; index++)
                {
                    Channel channel = configuration.Channels[index];
                    int columnIndex = index + 2;

                    if (addSetpointColumn)
                    {
                        columnIndex += 3;
                    }

                    // Multiplexed channels get only the name and device rows. Their remaining
                    // cells stay null and are written as empty fields, because concatenating null
                    // with "," gives ",".
                    if (!channel.IsMultiplexed)
                    {
                        output[6, columnIndex] = channel.IsEnabled ? "Yes" : "No";
                        output[7, columnIndex] = channel.RangeText;
                        output[8, columnIndex] = channel.UnitsText;
                        output[9, columnIndex] = channel.Thermometer.HasSenseCurrent ? channel.SenseCurrent.Description() : "n/a";
                        output[10, columnIndex] = channel.Thermometer.HasReferenceJunction ? channel.ReferenceJunction.ToString() : "n/a";
                        output[11, columnIndex] = channel.Samples.ToString("#####0");
                        output[12, columnIndex] = channel.StatisticsCount.ToString("#####0");
                        output[13, columnIndex] = string.Empty;
                        output[14, columnIndex] = channel.Thermometer.Name;
                        output[15, columnIndex] = channel.Thermometer.TypeText;
                        output[16, columnIndex] = channel.Thermometer.Manufacturer;
                        output[17, columnIndex] = channel.Thermometer.Model;
                        output[18, columnIndex] = channel.Thermometer.SerialNumber;
                        output[19, columnIndex] = channel.Thermometer.CalibrationDue.ToString(configuration.DateFormat);
                        output[20, columnIndex] = channel.Thermometer.MinimumTemperature.ToString("#####0.00");
                        output[21, columnIndex] = channel.Thermometer.MaximumTemperature.ToString("#####0.00");
                        output[22, columnIndex] = channel.Thermometer.ConversionName;
                        output[23, columnIndex] = string.Empty;
                        output[24, columnIndex] = string.Empty;
                        output[25, columnIndex] = string.Empty;

                        output[26, columnIndex] = channel.Name;
                    }
                }

                this.logStart = DateTime.Now;

                output[24, 1] = this.logStart.ToString(Configuration.Instance.DateFormat);
                output[25, 1] = this.logStart.ToString("HH:mm:ss");

                StringBuilder tmp = new StringBuilder();
                int i, j;
                for (i = 0; i < 27; i++)
                {
                    for (j = 0; j < numberOfColumns; j++)
                    {
                        // Every cell is followed by a comma, and the last one is removed per line,
                        // so each header line has numberOfColumns fields.
                        tmp.Append(output[i, j] + ",");
                    }

                    tmp.Length--;
                    tmp.AppendLine();
                }

                // Opens with append false, so an existing file of the same name is overwritten.
                this.logFile = new StreamWriter(e.FileName, false, Encoding.UTF8);
                this.logFile.Write(tmp.ToString());

                // Logging state is set only after the header is written. A failure above leaves
                // logging false and the previous counters untouched.
                this.logging = true;
                this.logStopwatch = Stopwatch.StartNew();
                this.logTimeOffset = 0.0;
                this.logBytes = 0;

                // Clears the flags so the first logged row waits for a full sweep that started
                // after logging began.
                for (i = 0; i < this.channelRead.Length; i++)
                {
                    this.channelRead[i] = false;
                }
            }
            catch
            {
                if (this.logFile != null)
                {
                    this.logFile.Close();
                }

                e.Cancel = true;
                WarningDialog.Show(
                    this.tr("Could not create log file"),
                    this.tr("Save Aborted"),
                    WarningDialogButtons.OK,
                    WarningDialogIcon.Information,
                    Localisation.Instance.strings);
            }
        }

        /// <summary>
        /// Ends logging. If this log ran longer than the longest recorded one, its minutes and
        /// character count are saved to the configuration. The file is then closed, ignoring close
        /// errors, and the sweep flags are cleared.
        /// </summary>
        private void OnStopSave(object sender, System.EventArgs e)
        {
            this.logStopwatch.Stop();

            // For example, 90,000 ms gives 1.5 minutes, which is compared with LastLogMinutes.
            double logMinutes = this.logStopwatch.ElapsedMilliseconds / 1000.0 / 60.0;
            if (logMinutes > Configuration.Instance.LastLogMinutes)
            {
                Configuration.Instance.LastLogMinutes = logMinutes;
                Configuration.Instance.LastLogBytes = this.logBytes;
                Configuration.Instance.SaveConfiguration();
            }

            this.logging = false;
            try
            {
                this.logFile.Close();
            }
            catch
            {
            }

            for (int i = 0; i < this.channelRead.Length; i++)
            {
                this.channelRead[i] = false;
            }
        }

        /// <summary>
        /// Disposes designer components, then the form and its child controls through the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for a 320×215 client area. A 22-pixel navigation bar is docked at the
        /// bottom, holding four 78-pixel buttons at x = 1, 81, 161 and 241, all starting unselected
        /// (red on white). Key presses on the form and on each button go to OnKeyDown, and the
        /// buttons take no tab stops.
        /// </summary>
        private void InitializeComponent()
        {
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.instrumentButton = new Garribex.MilliKControls.CommandButton();
            this.settingsButton = new Garribex.MilliKControls.CommandButton();
            this.multiButton = new Garribex.MilliKControls.CommandButton();
            this.singleButton = new Garribex.MilliKControls.CommandButton();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // navigationPanel
            //
            this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationPanel.Controls.Add(this.instrumentButton);
            this.navigationPanel.Controls.Add(this.settingsButton);
            this.navigationPanel.Controls.Add(this.multiButton);
            this.navigationPanel.Controls.Add(this.singleButton);
            this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.navigationPanel.Location = new System.Drawing.Point(0, 193);
            this.navigationPanel.Name = "navigationPanel";
            this.navigationPanel.Size = new System.Drawing.Size(320, 22);
            //
            // instrumentButton
            //
            this.instrumentButton.BackColor = System.Drawing.Color.White;
            this.instrumentButton.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.instrumentButton.ForeColor = System.Drawing.Color.Red;
            this.instrumentButton.LineThickness = 1;
            this.instrumentButton.Location = new System.Drawing.Point(241, 1);
            this.instrumentButton.Name = "instrumentButton";
            this.instrumentButton.ReverseOnFocus = false;
            this.instrumentButton.Size = new System.Drawing.Size(78, 20);
            this.instrumentButton.TabIndex = 8;
            this.instrumentButton.TabStop = false;
            this.instrumentButton.Text = "Instrument";
            this.instrumentButton.Click += new System.EventHandler(this.OnNavigationButton);
            this.instrumentButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            //
            // settingsButton
            //
            this.settingsButton.BackColor = System.Drawing.Color.White;
            this.settingsButton.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.settingsButton.ForeColor = System.Drawing.Color.Red;
            this.settingsButton.LineThickness = 1;
            this.settingsButton.Location = new System.Drawing.Point(161, 1);
            this.settingsButton.Name = "settingsButton";
            this.settingsButton.ReverseOnFocus = false;
            this.settingsButton.Size = new System.Drawing.Size(78, 20);
            this.settingsButton.TabIndex = 7;
            this.settingsButton.TabStop = false;
            this.settingsButton.Text = "Settings";
            this.settingsButton.Click += new System.EventHandler(this.OnNavigationButton);
            this.settingsButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            //
            // multiButton
            //
            this.multiButton.BackColor = System.Drawing.Color.White;
            this.multiButton.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.multiButton.ForeColor = System.Drawing.Color.Red;
            this.multiButton.LineThickness = 1;
            this.multiButton.Location = new System.Drawing.Point(81, 1);
            this.multiButton.Name = "multiButton";
            this.multiButton.ReverseOnFocus = false;
            this.multiButton.Size = new System.Drawing.Size(78, 20);
            this.multiButton.TabIndex = 6;
            this.multiButton.TabStop = false;
            this.multiButton.Text = "Numeric";
            this.multiButton.Click += new System.EventHandler(this.OnNavigationButton);
            this.multiButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            //
            // singleButton
            //
            this.singleButton.BackColor = System.Drawing.Color.White;
            this.singleButton.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.singleButton.ForeColor = System.Drawing.Color.Red;
            this.singleButton.LineThickness = 1;
            this.singleButton.Location = new System.Drawing.Point(1, 1);
            this.singleButton.Name = "singleButton";
            this.singleButton.ReverseOnFocus = false;
            this.singleButton.Size = new System.Drawing.Size(78, 20);
            this.singleButton.TabIndex = 4;
            this.singleButton.TabStop = false;
            this.singleButton.Text = "Graph";
            this.singleButton.Click += new System.EventHandler(this.OnNavigationButton);
            this.singleButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            //
            // mainPanel
            //
            this.mainPanel.BackColor = System.Drawing.SystemColors.Window;
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(320, 193);
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.navigationPanel);
            this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Text = "MilliK";
            this.Load += new System.EventHandler(this.OnLoad);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
