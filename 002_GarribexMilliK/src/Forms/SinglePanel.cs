/*
 * Shows one channel at a time: its latest reading, its units and a scrolling graph, all read from
 * the shared Configuration.Instance channel list. OnInitialise rebuilds the display and runs when
 * Acquisition raises Local and whenever the user picks a channel, while OnNewMeasurement appends
 * live readings for the shown channel only. The save button toggles between starting and stopping
 * a save by comparing its own text with translated strings, raising StartSave or StopSave and
 * starting or stopping an "On Save" setpoint profile. Key handling moves focus with the arrow
 * keys, forwards F1 to F4 as NavigationKeyPressed and opens a channel picker on Enter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Garribex.MilliK.Events;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;
using System.Linq;

namespace Garribex.MilliK.Forms
{
    public partial class SinglePanel : UserControl, IDataPanel
    {
        public event EventHandler<NavigationKeyEventArgs> NavigationKeyPressed;
        /// <summary>
        /// Raised with the file name chosen in StartSaveForm; a handler can set Cancel to leave the
        /// button showing "Start Save".
        /// </summary>
        public event EventHandler<StartSaveEventArgs> StartSave;
        public event EventHandler<EventArgs> StopSave;

        /// <summary>
        /// Index into Configuration.Instance.AllChannels, not into the enabled-only list that the
        /// selection button shows.
        /// </summary>
        private int selectedChannel;

        /// <summary>
        /// Setting this does not refresh the display; OnInitialise must run before the new channel
        /// is shown.
        /// </summary>
        public int SelectedChannel
        {
            get { return selectedChannel; }
            set { selectedChannel = value; }
        }

        public SinglePanel()
        {
            InitializeComponent();

            Translate();

            channelSelectionButton.Focus();

            Acquisition.Instance.Local += OnLocal;
            // Unsubscribing on Disposed stops the Acquisition singleton from calling into a
            // disposed control.
            Disposed += (s, e) => Acquisition.Instance.Local -= OnLocal;
        }

        private void OnLocal(object sender, EventArgs args)
        {
            try
            {
                // Invoke runs OnInitialise on the UI thread. Any exception from Invoke or
                // OnInitialise is swallowed, leaving the display as it was.
                Invoke(new Action(OnInitialise));
            }
            catch { }
            return;
        }

        public SinglePanel(bool logging)
            : this()
        {
            // When logging is true, the button must read "Stop Save" because OnStartSave picks
            // start or stop from this text.
            saveButton.Text = logging ? tr("Stop Save") : tr("Start Save");
        }

        private void Translate()
        {
            unitLabel.Text = tr("Ratio");
            setScalesButton.Text = tr("Set   Scales");
            clearGraphButton.Text = tr("Clear Graph");
            saveButton.Text = tr("Start Save");
        }

        /// <summary>
        /// Reloads channel names, the selected channel, the reading, the units, the scales and the
        /// stored graph data, in that order.
        /// </summary>
        public void OnInitialise()
        {
            Configuration config = Configuration.Instance;

            List<Channel> channels = config.AllChannels;
            string channelText = tr("Channel");

            // Update channel selection button items
            List<string> channelNames = channels.FindAll(o => o.IsEnabled).Select(o => o.Name.Replace("Channel", channelText)).ToList();
            // Only enabled channels are listed, so an item's position can differ from its
            // AllChannels index; with channel 0 disabled, item 0 is channel 1.
            channelSelectionButton.Items = channelNames;

            // Steps forward to the next enabled channel. On running past the last channel it picks
            // channel 0, marks it enabled and rebuilds the list so it appears. Example: 3
            // channels, index 1 with channels 1 and 2 disabled gives 2, then 3, then 0.
            while (!channels[selectedChannel].IsEnabled)
            {
                selectedChannel++;
                if (selectedChannel == channels.Count)
                {
                    selectedChannel = 0;
                    channels[selectedChannel].IsEnabled = true;
                    channelSelectionButton.Items = channels.FindAll(o => o.IsEnabled).Select(o => o.Name.Replace("Channel", channelText)).ToList();
                    break;
                }                
            }

            Channel channel = channels[selectedChannel];

            // Detaching first stops the programmatic selection from calling OnChannelChanged and
            // re-entering OnInitialise.
            channelSelectionButton.SelectionChanged -= OnChannelChanged;
            channelSelectionButton.SelectedItem = channel.Name.Replace("Channel", channelText);
            channelSelectionButton.SelectionChanged += OnChannelChanged;

            measurementBox.Text = channel.LastReadingText;
            unitLabel.Text = channel.UnitsText;

            UpdateGraphAndChannelScales(config);

            graph.PlotData(channel.GraphXData, channel.GraphYData);
        }

        /// <summary>
        /// Receives readings for every channel and ignores all but the selected one. The text comes
        /// from the channel's LastReadingText, while a NaN or infinite reading is left off the
        /// graph.
        /// </summary>
        public void OnNewMeasurement(MeasurementEventArgs e)
        {
            if (e.ChannelIndex == selectedChannel)
            {
                if (e.ChannelIndex >= Configuration.Instance.AllChannels.Count)
                {
                    return;
                }
                Channel channel = Configuration.Instance.AllChannels[e.ChannelIndex];

                measurementBox.Text = channel.LastReadingText;

                if (!double.IsNaN(e.Reading) && !double.IsInfinity(e.Reading)) graph.AppendData(e.Seconds, e.Reading);
            }
        }

        private void OnChannelChanged(object sender, SelectionChangedEventArgs e)
        {
            List<Channel> channels = Configuration.Instance.AllEnabledChannels;
            // e.Index is a position among enabled channels and is mapped back through
            // ChannelIndex. Example: enabled channels with indexes 1 and 2 and e.Index 1 give
            // selectedChannel 2.
            selectedChannel = channels[e.Index].ChannelIndex;
            OnInitialise();
        }

        private void OnSelectChannel()
        {
            int selectedIndex = channelSelectionButton.SelectedIndex;

            List<Channel> channels = Configuration.Instance.AllEnabledChannels;

            string channelText = tr("Channel");
            string[] itemNames = channels.FindAll(o => o.IsEnabled).Select(o => o.Name.Replace("Channel", channelText)).ToArray();

            // The dialog opens at the button's current position, and its chosen position maps to
            // an AllChannels index the same way as in OnChannelChanged.
            using (ListSelectionDialog dialog = new ListSelectionDialog(itemNames, selectedIndex, tr("Select Channel")))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    selectedChannel = channels[dialog.SelectedIndex].ChannelIndex;
                    // The handler is detached so that OnInitialise runs once below rather than a
                    // second time through SelectionChanged.
                    channelSelectionButton.SelectionChanged -= OnChannelChanged;
                    channelSelectionButton.SelectedIndex = dialog.SelectedIndex;
                    channelSelectionButton.SelectionChanged += OnChannelChanged;
                    OnInitialise();
                }
            }
        }

        private void OnClearGraph(object sender, CommandEventArgs e)
        {
            graph.ClearData();
            // The channel's stored history is also cleared; otherwise the next OnInitialise would
            // plot the old data again.
            Configuration.Instance.AllChannels[selectedChannel].ClearGraph();
        }

        private void OnSetScales(object sender, CommandEventArgs e)
        {
            using (SetScalesForm form = new SetScalesForm())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Once the form returns OK, the scales are re-read from Configuration.Instance
                    // and the configuration is then saved.
                    UpdateGraphAndChannelScales(Configuration.Instance);

                    Configuration.Instance.SaveConfiguration();
                }
            }
        }

        /// <summary>
        /// SecondsToShow is GraphXScale times 60, so the X scale counts minutes: 10 gives 600
        /// seconds. Each channel's SecondsToStore is set to the same value, so the stored history
        /// spans the visible window.
        /// </summary>
        private void UpdateGraphAndChannelScales(Configuration config)
        {
            // Update graphs
            graph.GraphXScale = Configuration.Instance.GraphXScale;
            graph.GraphYScaleMinimum = Configuration.Instance.GraphYScaleMinimum;
            graph.GraphYScaleMaximum = Configuration.Instance.GraphYScaleMaximum;
            graph.GraphScaleType = Configuration.Instance.GraphScaleType;
            graph.SecondsToShow = Configuration.Instance.GraphXScale * 60;

            // Update channel X graph data length
            List<Channel> channels = Configuration.Instance.AllChannels;
            foreach (Channel c in channels) c.SecondsToStore = graph.SecondsToShow;
        }

        private void OnStartSave(object sender, CommandEventArgs e)
        {
            if (saveButton.Text == tr("Start Save"))
            {
                using (StartSaveForm form = new StartSaveForm())
                {
                    // Without a StartSave subscriber nothing happens and the button keeps "Start
                    // Save".
                    if (form.ShowDialog() == DialogResult.OK && StartSave != null)
                    {
                        StartSaveEventArgs args = new StartSaveEventArgs(form.FileName);
                        if (StartSave != null) StartSave(this, args);
                        else return;

                        // A handler that sets Cancel leaves the button text and any setpoint
                        // profile unchanged.
                        if (!args.Cancel)
                        {
                            saveButton.Text = tr("Stop Save");
                            saveButton.Invalidate();
                            channelSelectionButton.Focus();

                            SetpointTemperatureProfile profile = Configuration.Instance.SetpointProfile;
                            // Only a profile set to start on save ("On Save") is tied to saving. Stopping
                            // a save stops only this kind of profile.
                            if (profile != null && profile.Start == SetpointTemperatureStart.ZeroMinutes)
                            {
                                SetpointControl.Instance.Start(profile);
                                WarningDialog.Show(tr("A setpoint profile has been started"), tr("Please Note"), 
                                    WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a StopSave subscriber the button keeps "Stop Save" and any profile keeps
                // running.
                if (StopSave != null)
                {
                    StopSave(this, new EventArgs());
                    SetpointTemperatureProfile profile = Configuration.Instance.SetpointProfile;
                    if (profile != null && profile.Start == SetpointTemperatureStart.ZeroMinutes)
                    {
                        SetpointControl.Instance.Stop();
                    }
                    saveButton.Text = tr("Start Save");
                    saveButton.Invalidate();
                }
            }
        }

        public void StopLog()
        {
            if (saveButton.Text == tr("Stop Save"))
            {
                // Reuses the stop branch of OnStartSave, which reads neither its sender nor its
                // arguments, so nulls are passed.
                OnStartSave(null, null);
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    // SelectNextControl is called with tab stops only, nested controls included
                    // and wrapping, so Left moves to the previous button and wraps from the first
                    // to the last.
                    SelectNextControl(GetFocusedControl(), false, true, true, true);
                    e.Handled = true;
                    break;

                case Keys.Right:
                    SelectNextControl(GetFocusedControl(), true, true, true, true);
                    e.Handled = true;
                    break;

                case Keys.F1:
                    if (NavigationKeyPressed != null) NavigationKeyPressed(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey1));
                    e.Handled = true;
                    break;

                case Keys.F2:
                    if (NavigationKeyPressed != null) NavigationKeyPressed(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey2));
                    e.Handled = true;
                    break;

                case Keys.F3:
                    if (NavigationKeyPressed != null) NavigationKeyPressed(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey3));
                    e.Handled = true;
                    break;

                case Keys.F4:
                    if (NavigationKeyPressed != null) NavigationKeyPressed(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey4));
                    e.Handled = true;
                    break;

                case Keys.Enter:
                    // Enter is handled only on the channel button; on other controls it is left
                    // unhandled here.
                    if (sender == channelSelectionButton)
                    {
                        OnSelectChannel();
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Searches only the button row. If none of its tab-stop controls has focus, the channel
        /// button is focused and used as the starting point for arrow navigation.
        /// </summary>
        private Control GetFocusedControl()
        {
            foreach (Control ctrl in panel1.Controls)
            {
                if (ctrl.Focused && ctrl.TabStop) return ctrl;
            }

            channelSelectionButton.Focus();
            return channelSelectionButton;
        }

        private void OnGotFocus(object sender, EventArgs e)
        {
            // Passes focus to the channel button so key presses reach a child that has an
            // OnKeyDown handler.
            channelSelectionButton.Focus();
        }

        private string tr(string key)
        {
            // Looks up the translated text for key in the shared Localisation instance.
            return Localisation.Instance[key];
        }
    }
}
