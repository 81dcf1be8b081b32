/*
 * Shows live channel readings either as one channel's value, mean and standard deviation (with a
 * second raw-value row) or as a table of up to nine enabled channels, switching views by bringing
 * one of two stacked panels to the front. OnInitialise rebuilds the whole view from
 * Configuration.Instance: texts, the channel list, the selected channel and the channelTable row
 * map. OnNewMeasurement then updates only the selected channel's boxes and mapped table rows.
 * Channel changes, statistics clears and the acquisition's Local event all lead back into
 * OnInitialise. The save button's caption holds the logging state, and pressing it raises
 * StartSave or StopSave to the host.
 */
using System;
using System.Collections.Generic;


using System.Linq;
using System.Windows.Forms;
using Garribex.MilliK.Events;

using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;

namespace Garribex.MilliK.Forms;

public partial class MultiPanel : UserControl, IDataPanel
{
    public event EventHandler<NavigationKeyEventArgs> NavigationKeyPressed;
    /// <summary>
    /// A subscriber can set Cancel on the arguments to keep the panel in its not-saving state.
    /// </summary>
    public event EventHandler<StartSaveEventArgs> StartSave;
    public event EventHandler<EventArgs> StopSave;

    /// <summary>
    /// Index into AllChannels, not into the enabled list; OnInitialise may move it forward to the
    /// next enabled channel.
    /// </summary>
    private int selectedChannel;
    private MultiDisplayType displayType;
    /// <summary>
    /// Cached so OnNewMeasurement toggles the six raw-value controls only when visibility actually
    /// changes.
    /// </summary>
    private bool rawValuesVisible = true;

    /// <summary>
    /// Maps a channel's ChannelIndex to its table row. Only channels inside the current nine-row
    /// window are keys, so measurements for other channels leave the table untouched.
    /// </summary>
    private readonly Dictionary<int, int> channelTable = new Dictionary<int, int>();

    public MultiPanel()
    {
        InitializeComponent();
        // displayType still holds its default value here, because the property setter can only run
        // after construction.
        switch (displayType)
        {
            case MultiDisplayType.SingleChannel:
                singleNumericPanel.BringToFront();
                break;
            case MultiDisplayType.AllChannels:
                tableNumericPanel.BringToFront();
                break;
        }
        
        channelSelectionButton.Focus();

        var acquisition = Acquisition.Instance;
        acquisition.Local += OnLocal;
        // Unsubscribing on Disposed stops the singleton from calling back into this control after
        // it is gone.
        Disposed += (s, e) => acquisition.Local -= OnLocal;
    }

    private void OnLocal(object sender, EventArgs args)
    {
        try
        {
            // Invoke runs OnInitialise on the thread that owns the control; any exception from
            // Invoke or OnInitialise is discarded.
            Invoke(new Action(OnInitialise));
        }
        catch
        {
        }
    }

    public MultiPanel(bool logging)
        :this()
    {
        // The caption chosen here is the state that OnStartSave and StopLog later compare against.
        saveButton.Text = logging ? tr("Stop Save") : tr("Start Save");
    }

    public int SelectedChannel { get => selectedChannel; set => selectedChannel = value; }

    public MultiDisplayType DisplayType { get => displayType; set => displayType = value; }

    public void OnInitialise()
    {
        stdDevLabel2.Text = tr("Std Dev");
        meanLabel2.Text = tr("Mean of 1000");
        meanLabel1.Text = tr("Mean of 1000");
        label4.Text = tr("Std Dev");

        table.Headers[0] = tr("Ch");
        table.Headers[1] = tr("Value");
        table.Headers[2] = tr("Units");
        table.Headers[3] = tr("Mean");
        table.Headers[4] = tr("Std Dev");

        displaySelectionButton.Items[0] = tr("Single Channel");
        displaySelectionButton.Items[1] = tr("All Channels");
        clearStatisticsButton.Text = tr("Clear Statistics");
        // The handler is detached while SelectedIndex is set, so setting it does not re-enter
        // OnDisplayChanged.
        displaySelectionButton.SelectionChanged -= OnDisplayChanged;
        displaySelectionButton.SelectedIndex = (int)this.displayType;
        displaySelectionButton.SelectionChanged += OnDisplayChanged;

        switch (displayType)
        {
            case MultiDisplayType.SingleChannel:
                singleNumericPanel.BringToFront();
                break;
            case MultiDisplayType.AllChannels:
                tableNumericPanel.BringToFront();
                break;
        }

        var configuration = Configuration.Instance;
        var allChannels = configuration.AllChannels;
        var channelText = tr("Channel");

        // Only enabled channels are listed, with "Channel" replaced by the translated word;
        // OnChannelChanged maps a chosen item index back through AllEnabledChannels.
        var channelNames = allChannels.FindAll(o => o.IsEnabled).Select(o => o.Name.Replace(@"Channel", channelText)).ToList();
        this.channelSelectionButton.Items = channelNames;

        // With no enabled channel the row map is emptied, so table updates stop. Returning here
        // also keeps the search loop below from spinning forever.
        if (!allChannels.Any(o => o.IsEnabled))
        {
            channelTable.Clear();
            return;
        }

        // Steps forward from the stored index, wrapping to 0, until an enabled channel is found.
        // The check above ensures at least one channel is enabled.
        while (!allChannels[selectedChannel].IsEnabled)
        {
            selectedChannel++;
            if (selectedChannel == allChannels.Count)
            {
                selectedChannel = 0;
            }
        }

        var channel = allChannels[selectedChannel];

        channelSelectionButton.SelectionChanged -= OnChannelChanged;
        // Setting the item with the handler attached would run OnChannelChanged and call
        // OnInitialise recursively.
        channelSelectionButton.SelectedItem = channel.Name.Replace(@"Channel", channelText);
        channelSelectionButton.SelectionChanged += OnChannelChanged;

        measurementBox1.Text = channel.LastReadingText;
        meanBox1.Text = channel.MeanText;
        stdDevBox1.Text = channel.StdDevText;
        unitLabel1.Text = channel.UnitsText;
        meanLabel1.Text = string.Format(tr("Mean of {0}"), channel.PointsInStatistics);

        measurementBox2.Text = channel.LastRawReadingText;
        meanBox2.Text = channel.RawMeanText;
        stdDevBox2.Text = channel.RawStdDevText;
        unitLabel2.Text = channel.RawUnitsText;
        meanLabel2.Text = string.Format(tr("Mean of {0}"), channel.PointsInStatistics);

        // The raw row shows only when raw units are defined and differ from the display units;
        // when both use the same units the second row is hidden.
        rawValuesVisible = channel.RawUnits != channel.Units && channel.RawUnits != Garribex.MilliK.Instrument.Units.Undefined;
        measurementBox2.Visible = rawValuesVisible;
        meanBox2.Visible = rawValuesVisible;
        stdDevBox2.Visible = rawValuesVisible;
        unitLabel2.Visible = rawValuesVisible;
        meanLabel2.Visible = rawValuesVisible;
        stdDevLabel2.Visible = rawValuesVisible;

        const int maxTableRows = 9;

        var enabledChannels = configuration.AllEnabledChannels;
        table.Rows = Math.Min(maxTableRows, enabledChannels.Count);

        // Picks the first table row so the selected channel stays visible. With 12 enabled
        // channels and the selection at position 5, min(5, 12-9=3) gives 3, so rows show positions
        // 3 to 11. With 4 enabled channels, min(p, -5) is negative and Max clamps it to 0, so all
        // four are shown.
        var tableIndex = Math.Min(enabledChannels.IndexOf(channel), enabledChannels.Count - maxTableRows);
        tableIndex = Math.Max(0, tableIndex);

        channelTable.Clear();
        for (var i = 0; i < table.Rows; i++)
        {
            // Row i shows the enabled channel at tableIndex + i, keyed by its AllChannels index to
            // match MeasurementEventArgs.ChannelIndex.
            channelTable.Add(enabledChannels[tableIndex + i].ChannelIndex, i);
        }
    }

    public void OnNewMeasurement(MeasurementEventArgs e)
    {
        // e.ChannelIndex indexes AllChannels, the same numbering as selectedChannel.
        var channel = Configuration.Instance.AllChannels[e.ChannelIndex];

        if (e.ChannelIndex == selectedChannel)
        {
            // Visibility is rechecked on every reading, since a channel's units can change after
            // OnInitialise ran.
            var newRawValuesVisible = channel.RawUnits != channel.Units && channel.RawUnits != Garribex.MilliK.Instrument.Units.Undefined;
            if (newRawValuesVisible != rawValuesVisible)
            {
                rawValuesVisible = newRawValuesVisible;
                measurementBox2.Visible = rawValuesVisible;
                meanBox2.Visible = rawValuesVisible;
                stdDevBox2.Visible = rawValuesVisible;
                unitLabel2.Visible = rawValuesVisible;
                meanLabel2.Visible = rawValuesVisible;
                stdDevLabel2.Visible = rawValuesVisible;
            }

            measurementBox1.Text = channel.LastReadingText;
            meanBox1.Text = channel.MeanText;
            stdDevBox1.Text = channel.StdDevText;
            meanLabel1.Text = string.Format(tr("Mean of {0}"), channel.PointsInStatistics);

            measurementBox2.Text = channel.LastRawReadingText;
            meanBox2.Text = channel.RawMeanText;
            stdDevBox2.Text = channel.RawStdDevText;
            meanLabel2.Text = string.Format(tr("Mean of {0}"), channel.PointsInStatistics);
        }

        if (channelTable.ContainsKey(e.ChannelIndex))
        {
            var row = channelTable[e.ChannelIndex];

            table[row, 0] = channel.ShortName;
            table[row, 1] = channel.LastReadingText;
            table[row, 2] = channel.UnitsText;
            table[row, 3] = channel.MeanText;
            table[row, 4] = channel.StdDevText;

            // Only the row that changed is redrawn.
            table.UpdateRowText(row);
        }
    }

    private void OnChannelChanged(object sender, SelectionChangedEventArgs e)
    {
        var enabledChannels = Configuration.Instance.AllEnabledChannels;
        // e.Index is the item's position among enabled channels and becomes an AllChannels index
        // through ChannelIndex.
        selectedChannel = enabledChannels[e.Index].ChannelIndex;
        OnInitialise();
    }

    /// <summary>
    /// Reached by Enter on the channel button; opens a list dialog with the current selection
    /// preselected.
    /// </summary>
    private void OnSelectChannel()
    {
        var index = channelSelectionButton.SelectedIndex;

        var allChannels = Configuration.Instance.AllEnabledChannels;
        var channelText = tr("Channel");
        var channelNames = allChannels.FindAll(o => o.IsEnabled).Select(o => o.Name.Replace(@"Channel", channelText)).ToArray();

        using var listDialog = new ListSelectionDialog(channelNames, index, tr("Select Channel"));

        if (listDialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        // The button index is set with its handler detached, so OnInitialise runs only once,
        // below.
        selectedChannel = allChannels[listDialog.SelectedIndex].ChannelIndex;
        channelSelectionButton.SelectionChanged -= OnChannelChanged;
        channelSelectionButton.SelectedIndex = listDialog.SelectedIndex;
        channelSelectionButton.SelectionChanged += OnChannelChanged;
        
        OnInitialise();
    }


    private void OnClearStatistics(object sender, CommandEventArgs e)
    {
        // In table view every channel is cleared; in single view only the selected one.
        // OnInitialise then shows the reset values.
        if (displayType == MultiDisplayType.AllChannels)
        {
            foreach (var channel in Configuration.Instance.AllChannels)
            {
                channel.ClearStatistics();
            }
        }
        else
        {
            Configuration.Instance.AllChannels[selectedChannel].ClearStatistics();
        }

        OnInitialise();
    }

    private void OnStartSave(object sender, CommandEventArgs e)
    {
        // The translated caption is the save state: "Start Save" means not saving.
        if (saveButton.Text == tr("Start Save"))
        {
            using (var startSaveForm = new StartSaveForm())
            {
                // Without a StartSave subscriber, the dialog result is ignored and the caption
                // stays unchanged.
                if (startSaveForm.ShowDialog() != DialogResult.OK || StartSave == null)
                {
                    return;
                }

                var eventArgs = new StartSaveEventArgs(startSaveForm.FileName);

                StartSave?.Invoke(this, eventArgs);

                if (eventArgs.Cancel)
                {
                    return;
                }

                saveButton.Text = tr("Stop Save");
                saveButton.Invalidate();
                clearStatisticsButton.Focus();
                var profile = Configuration.Instance.SetpointProfile;
                // A profile set to start at zero minutes is started together with logging and
                // stopped with it below.
                if (profile != null && profile.Start == SetpointTemperatureStart.ZeroMinutes)
                {
                        SetpointControl.Instance.Start(profile);
                        WarningDialog.Show(tr("A setpoint profile has been started"), tr("Please Note"), WarningDialogButtons.OK,
                            WarningDialogIcon.Information, Localisation.Instance.strings);
                }
            }
        }
        else if (StopSave != null)
        {
            // Stopping only happens when someone handles StopSave; otherwise the caption stays
            // "Stop Save".
            StopSave?.Invoke(this, new EventArgs());
            var profile = Configuration.Instance.SetpointProfile;
            if (profile != null && profile.Start == SetpointTemperatureStart.ZeroMinutes)
            {
                SetpointControl.Instance.Stop();
            }

            saveButton.Text = tr("Start Save");
            saveButton.Invalidate();
        }
    }

    /// <summary>
    /// Reuses the button's toggle path; OnStartSave never reads its arguments, so passing nulls is
    /// harmless.
    /// </summary>
    public void StopLog()
    {
        if (saveButton.Text == tr("Stop Save"))
        {
            OnStartSave(null, null);
        }
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Left:
                // Left and Right move focus backward or forward among tab-stop children and wrap
                // at the ends.
                SelectNextControl(GetFocusedControl(), false, true, false, true);
                e.Handled = true;
                break;

            case Keys.Right:
                SelectNextControl(GetFocusedControl(), true, true, false, true);
                e.Handled = true;
                break;
            
            case Keys.Up:
                // Up is left unhandled, so the key is not marked as handled.
                break;
            case Keys.Enter:
                if (sender == channelSelectionButton)
                {
                    OnSelectChannel();
                    e.Handled = true;
                }
                break;

            case Keys.F1:
                // F1 to F4 are passed to the host as navigation keys.
                NavigationKeyPressed?.Invoke(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey1));
                e.Handled = true;
                break;
            case Keys.F2:
                NavigationKeyPressed?.Invoke(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey2));
                e.Handled = true;
                break;
            case Keys.F3:
                NavigationKeyPressed?.Invoke(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey3));
                e.Handled = true;
                break;
            case Keys.F4:
                NavigationKeyPressed?.Invoke(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey4));
                e.Handled = true;
                break;
        }
    }

    /// <summary>
    /// Returns the first focused tab-stop child. The read-only boxes have TabStop off, so they
    /// never match. If nothing matches, focus moves to the clear statistics button, which is
    /// returned.
    /// </summary>
    private Control GetFocusedControl()
    {
        foreach (Control c in Controls)
        {
            if (c.Focused && c.TabStop)
            {
                return c;
            }
        }

        clearStatisticsButton.Focus();
        return clearStatisticsButton;
    }

    private void OnGotFocus(object sender, EventArgs e)
    {
        // Focus entering the panel is moved to the clear statistics button.
        clearStatisticsButton.Focus();
    }

    private void OnDisplayChanged(object sender, SelectionChangedEventArgs e)
    {
        // The item index maps directly onto MultiDisplayType, matching the (int) cast in
        // OnInitialise.
        displayType = (MultiDisplayType)e.Index;
        switch (displayType)
        {
            case MultiDisplayType.SingleChannel:
                singleNumericPanel.BringToFront();
                break;
            case MultiDisplayType.AllChannels:
                tableNumericPanel.BringToFront();

                // Pending window messages, including the panel reorder, are processed before the
                // table is told to repaint.
                Application.DoEvents();
                table.Invalidate();

                break;
        }
    }

    private static string tr(string key)
    {
        // Looks up the display text for the key in the shared Localisation instance.
        return Localisation.Instance[key];
    }
}
