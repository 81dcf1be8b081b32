/*
 * Shows and edits the settings of one configurable channel from the shared Configuration as rows
 * of a SelectionMenu. SetupMenu rebuilds the labels and the values together with the _itemMap
 * table, which turns a row index into an Item. That lets the menu's step event (ChangeSelection)
 * and edit event (EditSelection) route to the right handler, and both save the configuration
 * afterwards. Handlers either rebuild the whole menu through SetupMenu or rewrite only the
 * selected row with UpdateItem. Every handler reads the channel through _channelIndex, a position
 * in ConfigurableChannels. Function keys F1 to F4 are passed on through NavigationKeyPressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Garribex.MilliK.Events;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;


namespace Garribex.MilliK.Forms
{
    public class SettingsPanel : UserControl
    {
        #region Event Related
        /// <summary>
        /// Raised by OnKeyDown for F1 to F4, carrying NavigationKey1 to NavigationKey4 in that
        /// order.
        /// </summary>
        public event EventHandler<NavigationKeyEventArgs> NavigationKeyPressed;
        #endregion        

        #region Component Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// The labels and items added here are only placeholders, since SetupMenu replaces both
        /// lists. Key presses on the menu and on the panel itself both go to OnKeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.settingsMenu = new SelectionMenu();
            this.SuspendLayout();
            // 
            // settingsMenu
            // 
            this.settingsMenu.BackColor = System.Drawing.Color.White;
            this.settingsMenu.ForeColor = System.Drawing.Color.DimGray;
            this.settingsMenu.ItemAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.settingsMenu.Items.Add("Channel 1");
            this.settingsMenu.Items.Add("Enabled");
            this.settingsMenu.Items.Add("Default 4-Wire PRT");
            this.settingsMenu.Items.Add("PRT");
            this.settingsMenu.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.settingsMenu.Labels.Add("Channel");
            this.settingsMenu.Labels.Add("Status");
            this.settingsMenu.Labels.Add("Thermometer");
            this.settingsMenu.Labels.Add("Type");
            this.settingsMenu.LineThickness = 1;
            this.settingsMenu.Location = new System.Drawing.Point(4, 3);
            this.settingsMenu.Name = "settingsMenu";
            this.settingsMenu.NextSelectionMenu = null;
            this.settingsMenu.PreviousSelectionMenu = null;
            this.settingsMenu.SelectedIndex = 0;
            this.settingsMenu.SelectedItem = "Channel 1";
            this.settingsMenu.SelectedSide = 1;
            this.settingsMenu.Size = new System.Drawing.Size(313, 215);
            this.settingsMenu.TabIndex = 0;
            this.settingsMenu.ChangeSelection += new EventHandler<SelectionChangeEventArgs>(this.OnChangeSelection);
            this.settingsMenu.EditSelection += new EventHandler<SelectionEditEventArgs>(this.OnEditSelection);
            this.settingsMenu.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // 
            // SettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.settingsMenu);
            this.Name = "SettingsPanel";
            this.Size = new System.Drawing.Size(320, 221);
            this.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);

        }

        private IContainer components;
        private SelectionMenu settingsMenu;
        #endregion

        /// <summary>
        /// The kinds of row the panel can show. SetupMenu emits rows in this same order, leaving
        /// out ReferenceJunction for transducer channels and the two setpoint rows when no bath is
        /// present.
        /// </summary>
        enum Item {Channel, Status, Thermometer, Type, Conversion, Range, Units, ReferenceJunction, SamplesPerReading, ReadingsInStatus, SetpointTemp, SetpointStatus }

        private int _channelIndex;
        /// <summary>
        /// Row index to Item table, with one slot per Item value. That is the most rows SetupMenu
        /// can emit: a non-transducer channel with a bath gives 12. When fewer rows are built, the
        /// trailing slots keep the values from an earlier build.
        /// </summary>
        private readonly Item[] _itemMap = new Item[12];

        #region Construction
        /// <summary>
        /// SetupMenu runs with _channelIndex still 0, so the first configurable channel is shown at
        /// first.
        /// </summary>
        public SettingsPanel()
        {
            InitializeComponent();
            SetupMenu();
            settingsMenu.Focus();
        }

        /// <summary>
        /// channelIndex indexes Configuration.Channels (every channel), not ConfigurableChannels,
        /// so it is converted to a position in the configurable list.
        /// </summary>
        public SettingsPanel(int channelIndex)
            : this()
        {
            Channel ch = Configuration.Instance.Channels[channelIndex];

            // A channel that is not configurable gives -1, and _channelIndex then stays at 0.
            int ccIndex = Configuration.Instance.ConfigurableChannels.IndexOf(ch);
            if (ccIndex >= 0)
            {
                _channelIndex = ccIndex;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// A position in ConfigurableChannels, not in Configuration.Channels.
        /// </summary>
        public int ChannelIndex
        {
            get
            {
                return _channelIndex;
            }
            set
            {
                // Setting the index rebuilds every row for the newly chosen channel.
                _channelIndex = value;
                SetupMenu();
            }
        }
        #endregion

        #region Translator
        /// <summary>
        /// A proxy to the translator
        /// </summary>
        /// <param name="key">The word to be translated</param>
        /// <returns>The translation for key for the current language</returns>
        private String tr(string key)
        {
            return Localisation.Instance[key];
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles a step (e.Change) on the selected row. e.Index is a visual row number, so it
        /// goes through _itemMap because rows shift when optional rows are missing. Stepping does
        /// nothing for the Type, SetpointTemp and SetpointStatus rows.
        /// </summary>
        private void OnChangeSelection(object sender, SelectionChangeEventArgs e)
        {
            Item item = _itemMap[e.Index];

            switch (item)
            {
                case Item.Channel:
                    OnChangeChannel(e);
                    break;
                case Item.Status:
                    OnToggleEnabled();
                    break;
                case Item.Thermometer:
                    OnChangeThermometer(e);
                    break;
                case Item.Conversion:
                    OnChangeConversion(e);
                    break;
                case Item.Range:
                    OnToggleRange();
                    break;
                case Item.Units:
                    OnChangeUnits(e);
                    break;
                case Item.ReferenceJunction:
                    OnChangeReferenceJunction(e);
                    break;
                case Item.SamplesPerReading:
                    OnChangeSamples(e);
                    break;
                case Item.ReadingsInStatus:
                    OnChangeStatisticsCount(e);
                    break;
                case Item.SetpointTemp:
                    break;
                case Item.SetpointStatus:
                    break;
            }

            // The configuration is saved after every step, including steps that changed nothing.
            Configuration.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Handles an edit request, usually by opening a dialog. The Type, Conversion, Units and
        /// SetpointStatus rows have no edit action. Status and Range toggle the same way a step
        /// does.
        /// </summary>
        private void OnEditSelection(object sender, SelectionEditEventArgs e)
        {
            Item item = _itemMap[e.Index];

            switch (item)
            {
                case Item.Channel:
                    OnSelectChannel();
                    break;
                case Item.Status:
                    OnToggleEnabled();
                    break;
                case Item.Thermometer:
                    OnSelectThermometer();
                    break;
                case Item.Range:
                    OnToggleRange();
                    break;
                case Item.ReferenceJunction:
                    OnEditReferenceJunction();
                    break;
                case Item.SamplesPerReading:
                    OnEditSamples();
                    break;
                case Item.ReadingsInStatus:
                    OnEditStatisticsCount();
                    break;
                case Item.SetpointTemp:
                    OnEditSetpointProfile();
                    break;
            }

            // Saved even when the dialog was cancelled.
            Configuration.Instance.SaveConfiguration();
        }
        #endregion

        /// <summary>
        /// Rebuilds the three parallel sequences (labels, items and _itemMap) so that row i has
        /// label i, value i and kind _itemMap[i]. For example, a transducer channel with no bath
        /// gives 9 rows, and SamplesPerReading lands at index 7. The channel is repaired first so
        /// that a thermometer and valid units exist before any text is read.
        /// </summary>
        private void SetupMenu()
        {
            // Any exception is caught and discarded. If it happens before Labels and Items are
            // assigned, the menu keeps its previous contents.
            try
            {
                Configuration cfg = Configuration.Instance;
                // An out-of-range _channelIndex throws here and ends up in the empty catch.
                Channel ch = cfg.ConfigurableChannels[_channelIndex];

                // in case we're moving from a transducer channel
                if (ch.Thermometer == null)
                {
                    // A channel with no thermometer gets the first one GetThermometers offers for
                    // it, because the rows below dereference ch.Thermometer.
                    ch.Thermometer = cfg.GetThermometers(ch)[0];
                }
                // Units that the current setup does not offer fall back to the channel's raw
                // units.
                if (!ch.AvailableUnits.Contains(ch.Units))
                {
                    ch.Units = ch.RawUnits;
                }

                // Pre-incremented on each use, so the first row is 0.
                int index = -1;

                List<string> labels = new List<string>() { tr("Channel") };

                _itemMap[++index] = Item.Channel;

                labels.Add(Localisation.Instance[tr("Status")]);
                _itemMap[++index] = Item.Status;
                labels.Add(Localisation.Instance[tr("Thermometer")]);
                _itemMap[++index] = Item.Thermometer;
                labels.Add(tr("Type"));
                _itemMap[++index] = Item.Type;
                labels.Add(tr("Conversion"));
                _itemMap[++index] = Item.Conversion;
                labels.Add(tr("Range"));
                _itemMap[++index] = Item.Range;
                labels.Add(tr("Units"));
                _itemMap[++index] = Item.Units;
                // Transducer channels have no reference junction or sense current row, so every
                // later row moves up by one.
                if (!ch.IsTransducer)
                {
                    // One row serves two purposes: it shows the sense current for thermometers
                    // that have one, and the reference junction otherwise. Its Item stays
                    // ReferenceJunction either way.
                    labels.Add(ch.Thermometer.HasSenseCurrent ? tr("Current") : tr("Reference Junction"));
                    _itemMap[++index] = Item.ReferenceJunction;
                }
                labels.Add(tr("Samples/Reading"));
                _itemMap[++index] = Item.SamplesPerReading;
                labels.Add(tr("Readings in Stats"));
                _itemMap[++index] = Item.ReadingsInStatus;
                // Both setpoint rows appear only when the serial interface reports a bath. The
                // items list below checks the same flag, so the counts always match.
                if (SerialInterface.Instance.HasBath)
                {
                    labels.Add(tr("Setpoint Temp"));
                    _itemMap[++index] = Item.SetpointTemp;
                    labels.Add(tr("Setpoint Status"));
                    _itemMap[++index] = Item.SetpointStatus;
                }

                // The values are added in the same order and under the same conditions as the
                // labels above.
                List<string> items = new List<string>()
                {
                    String.Format("{0} {1}",  tr("Channel"), ch.ChannelNumber)
                };

                items.Add(ch.IsEnabled ? tr("Enabled") : tr( "Disabled" ));
                // Generic thermometer names are translated. Other names are shown exactly as
                // stored.
                items.Add(ch.Thermometer.IsGeneric ? tr(ch.ThermometerName) : ch.ThermometerName);
                items.Add(tr(ch.Thermometer.TypeText));
                items.Add(ch.Thermometer.ConversionName);
                items.Add(ch.RangeText);
                items.Add(ch.UnitsText);
                if (!ch.IsTransducer)
                {
                    // Must mirror the label choice made above for the same row.
                    items.Add(ch.Thermometer.HasSenseCurrent ? ch.SenseCurrent.Description() : ch.ReferenceJunction.ToString());
                }
                items.Add(ch.Samples.ToString(CultureInfo.InvariantCulture));
                items.Add(ch.StatisticsCount.ToString(CultureInfo.InvariantCulture));
                if (SerialInterface.Instance.HasBath)
                {
                    items.Add(cfg.SetpointProfileName);
                    // The last status passed to UpdateSetpointStatus, or an empty string before
                    // any call.
                    items.Add(_setpointStatus);
                }

                // Assigning whole lists replaces the menu content in one go, rather than updating
                // it row by row.
                settingsMenu.Labels = labels;
                settingsMenu.Items = items;

                // Called after the menu is filled, and on every rebuild.
                ch.SetUnitFormats();
            }
            catch
            {
            }
        }

        #region Channel Selection
        /// <summary>
        /// Moves to the next or previous configurable channel, wrapping at both ends. With 4
        /// channels: index 3 plus 1 gives 4, which becomes 0; index 0 minus 1 gives -1, which
        /// becomes 3.
        /// </summary>
        void OnChangeChannel(SelectionChangeEventArgs e)
        {
            Configuration cfg = Configuration.Instance;
            int count = cfg.ConfigurableChannels.Count;

            int channelIndex = _channelIndex + e.Change;

            // A single correction is enough for steps whose size is at most count.
            if (channelIndex < 0)
            {
                channelIndex += count;
            }
            if (channelIndex >= count)
            {
                channelIndex -= count;
            }

            _channelIndex = channelIndex;

            SetupMenu();
        }

        /// <summary>
        /// Show a selection dialog and change channel if appropriate
        /// </summary>
        private void OnSelectChannel()
        {
            // Lists the configurable channels in their stored order, so the dialog's SelectedIndex
            // is directly a ConfigurableChannels position.
            List<Channel> chans = Configuration.Instance.ConfigurableChannels;
            var channelText = tr("Channel");
            // Only the word "Channel" inside each name is replaced by its translation.
            string[] chanNames = chans.Select(c => c.Name.Replace("Channel", channelText)).ToArray();

            using (ListSelectionDialog ch = new ListSelectionDialog(chanNames, _channelIndex, tr("Select Channel")))
            {
                if (ch.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK result switches the channel and rebuilds. A cancel leaves the
                    // panel unchanged.
                    _channelIndex = ch.SelectedIndex;
                    SetupMenu();
                }
            }
        }
        #endregion

        #region Enabled Switch
        /// <summary>
        /// Flips the Enabled/Disabled state of the current channel with two guards. A channel that
        /// another channel reads as its reference junction cannot be disabled, and the last enabled
        /// channel cannot be disabled either. Enabling is never blocked.
        /// </summary>
        void OnToggleEnabled()
        {
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            // disabling a channel which is used as a reference junction is not allowed
            bool isReferenceJunction = ChannelIsInUseAsReferenceJunction(_channelIndex);

            // Only the disable direction is blocked for a channel in use as a reference junction.
            // Enabling it goes through.
            if (isReferenceJunction && ch.IsEnabled)
            {
                WarningDialog.Show(tr("This channel is currently being used as a reference junction by another channel and cannot be disabled"), tr("Cannot disable channel"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
                return;
            }

            if (ch.IsEnabled)
            {
                int count = 0;
                // Counts enabled channels across all of Configuration.Channels, not only the
                // configurable ones.
                foreach (var testChannel in cfg.Channels)
                {
                    if (testChannel.IsEnabled)
                    {
                        count++;
                    }
                }

                // The current channel is enabled, so a count of 1 means it is the only enabled
                // channel.
                if (count == 1)
                {
                    // The row is rewritten to Enabled before the warning is shown, so it shows the
                    // unchanged state.
                    settingsMenu.Items[index] = tr("Enabled");
                    settingsMenu.UpdateItem(index);
                    WarningDialog.Show(tr("At least one channel must be enabled"), tr("Disable Channel"), Localisation.Instance.strings);
                    return;
                }
            }

            ch.IsEnabled = !ch.IsEnabled;

            settingsMenu.Items[index] = ch.IsEnabled ? tr("Enabled") : tr("Disabled");
            settingsMenu.UpdateItem(index);
        }
        #endregion

        #region Thermometer Selection 
        /// <summary>
        /// Caused by SelectChangeEvent
        /// </summary>
        /// <param name="e"></param>
        void OnChangeThermometer(SelectionChangeEventArgs e)
        {
            // Steps through the allowed thermometer names, wrapping at both ends. It then repairs
            // the channel settings for the new thermometer and rebuilds the menu, because later
            // rows depend on the thermometer type.
            List<string> available = GetListOfValidThermometerNames();

            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];
            Thermometer oldThermometer = ch.Thermometer;

            // If the current name is not in the list, this gives -1. A step of +1 then lands on 0,
            // and a step of -1 gives -2, which wraps to the last entry.
            int index = available.IndexOf(ch.ThermometerName);

            index += e.Change;

            if (index < 0)
            {
                index = available.Count - 1;
            }

            if (index >= available.Count)
            {
                index = 0;
            }

            ch.ThermometerName = available[index];

            // Passing whether the type changed means the PRT or thermistor range is reset only
            // when switching between types, not between two thermometers of the same type.
            ValidateNewThermometer(oldThermometer.Type != ch.Thermometer.Type);

            SetupMenu();
        }

        /// <summary>
        /// Caused by EditChangeEvent
        /// </summary>
        private ListSelectionDialog _thermometerSelectDlg;
        /// <summary>
        /// Lets the user pick a thermometer from a dialog. The dialog is kept in
        /// _thermometerSelectDlg so that OnLocal can close it from elsewhere while it is open.
        /// </summary>
        void OnSelectThermometer()
        {
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];
            Thermometer oldThermometer = ch.Thermometer;

            // The valid and translated lists come from the same filter in the same order, so a
            // dialog index chosen from the translated names picks the matching stored name.
            List<string> available = GetListOfValidThermometerNames();
            List<string> availableTranslated = GetListOfTranslatedThermometerNames();

            // Existing comment aside: a current name missing from the filtered list (for example,
            // after the channel became a reference junction) preselects the first entry.
            int index = available.IndexOf(ch.ThermometerName);
            if (index < 0)
            {
                // current is in error state, just default to first position
                index = 0;
            }

            _thermometerSelectDlg = new ListSelectionDialog(availableTranslated.ToArray(), index, tr("Select Thermometer"));
            // While the dialog is open, a Local event from Acquisition closes it.
            Acquisition.Instance.Local += OnLocal;
            if (_thermometerSelectDlg.ShowDialog() == DialogResult.OK)
            {
                index = _thermometerSelectDlg.SelectedIndex;
                // Detach and clear the field before applying the choice, so a later Local event
                // finds nothing to close.
                Acquisition.Instance.Local -= OnLocal;
                _thermometerSelectDlg = null;

                ch.ThermometerName = available[index];

                ValidateNewThermometer(oldThermometer.Type != ch.Thermometer.Type);

                SetupMenu();
            }

        }
        /// <summary>
        /// Closes the open thermometer dialog on that dialog's own thread through Invoke, because
        /// the Local event may arrive on another thread. Closing a modal form this way makes
        /// ShowDialog return Cancel, so the selection is not applied.
        /// </summary>
        void OnLocal(object sender, EventArgs eventArgs)
        {
            try
            {
                if (_thermometerSelectDlg == null)
                {
                    return;
                }

                if (_thermometerSelectDlg.IsDisposed)
                {
                    return;
                }

                _thermometerSelectDlg.Invoke(new Action(_thermometerSelectDlg.Close));
            }
            catch (Exception)
            {
                // this can fail on shutdown when the box is already disposed
                // so at present just swallow to avoid ugly handle exception errors
            }
        }

        /// <summary>
        /// Returns the names of thermometers the current channel may use. If another channel reads
        /// this one as its reference junction, only PRTs or thermistors that have a conversion are
        /// allowed, which matches the Conversion != null rule used when reference channels are
        /// chosen.
        /// </summary>
        List<string> GetListOfValidThermometerNames()
        {
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            bool isReferenceJunction = ChannelIsInUseAsReferenceJunction(_channelIndex);

            List<Thermometer> thermList = cfg.GetThermometers(ch);

            List<string> allowableThermNames = new List<string>();
            foreach (Thermometer thermometer in thermList)
            {
                bool add = true;
                if (isReferenceJunction)
                {
                    add &= thermometer.Type == Instrument.ThermometerType.PRT || thermometer.Type == Instrument.ThermometerType.Thermistor;
                    add &= thermometer.Conversion != null;
                }

                if (add)
                {
                    allowableThermNames.Add(thermometer.Name);
                }
            }
            return allowableThermNames;
        }

        /// <summary>
        /// Same filter and order as GetListOfValidThermometerNames, but generic names are
        /// translated for display. Both lists must stay in step, because dialog indexes are shared
        /// between them.
        /// </summary>
        List<string> GetListOfTranslatedThermometerNames()
        {
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            bool isReferenceJunction = ChannelIsInUseAsReferenceJunction(_channelIndex);

            List<Thermometer> thermList = cfg.GetThermometers(ch);

            List<string> allowableThermNames = new List<string>();
            foreach (Thermometer thermometer in thermList)
            {
                bool add = true;
                if (isReferenceJunction)
                {
                    add &= thermometer.Type == Instrument.ThermometerType.PRT || thermometer.Type == Instrument.ThermometerType.Thermistor;
                    add &= thermometer.Conversion != null;
                }

                if (add)
                {
                    string name = thermometer.IsGeneric ? tr(thermometer.Name) : thermometer.Name;
                    allowableThermNames.Add(name);
                }
            }
            return allowableThermNames;
        }

        /// <summary>
        /// Shared by select thermometer an change thermometer
        /// </summary>
        /// <param name="resetRangeOnPrt"></param>
        void ValidateNewThermometer(bool resetRangeOnPrt)
        {
            // Adjusts the channel's sense current, PRT range and reference junction to suit the
            // thermometer just chosen. resetRangeOnPrt is true only when the thermometer type
            // changed.
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            bool oldConversionIsValid;
            switch (ch.Thermometer.Type)
            {
                case ThermometerType.PRT:
                    // A PRT accepts 1 mA or 1.414 mA. Any other value, such as the 2 µA left over
                    // from a thermistor, is replaced by 1 mA.
                    oldConversionIsValid = ch.SenseCurrent == Instrument.SenseCurrent.OneMilliAmp;
                    oldConversionIsValid |= ch.SenseCurrent == Instrument.SenseCurrent.OnePointFourOneFourMilliAmp;
                    if (!oldConversionIsValid)
                    {
                        ch.SenseCurrent = Instrument.SenseCurrent.OneMilliAmp;
                    }
                    if (resetRangeOnPrt)
                    {
                        ch.PrtRange = PrtRange.Range460;
                    }
                    break;
                // A thermistor always uses 2 µA, whatever the previous setting was.
                case ThermometerType.Thermistor:
                    ch.SenseCurrent = Instrument.SenseCurrent.TwoMicroAmp;
                    if (resetRangeOnPrt)
                    {
                        ch.PrtRange = PrtRange.Range500K;
                    }
                    break;
                case ThermometerType.Thermocouple:
                    // if we change to a thermocouple but we are using reference junction we need to check that that
                    // reference is still valid

                    oldConversionIsValid = true;

                    if (ch.ReferenceJunction.Source == ReferenceJunction.MeasurementSource.Channel)
                    {
                        // The stored index is checked against Configuration.Channels, the list
                        // that the reference junction index points into.
                        if (ch.ReferenceJunction.ChannelIndex < cfg.Channels.Count)
                        {
                            // can't use a thermocouple as an RJ 
                            oldConversionIsValid &= cfg.Channels[ch.ReferenceJunction.ChannelIndex].Thermometer.Type != ThermometerType.Thermocouple;

                            // can't have a reference reference
                            oldConversionIsValid &= !(ch.ReferenceJunction.ChannelIndex == ch.ChannelIndex);
                        }
                        else
                        {
                            // A reference index beyond the channel list counts as invalid.
                            oldConversionIsValid = false;
                        }
                    }

                    // Any invalid channel reference falls back to the internal reference junction.
                    if (!oldConversionIsValid)
                    {
                        ch.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Internal;
                    }
                    break;
            }
            // Both last-warning timestamps are set to slightly less than 4 and 30 minutes in the
            // past each time a thermometer is chosen.
            ch.TimeOfLastRangeWarning = DateTime.Now.AddMinutes(-3.95);
            ch.TimeOfLastCalibrationDueWarning = DateTime.Now.AddMinutes(-29.95);
        }
        #endregion

        #region Conversion Selection
        /// <summary>
        /// Caused by SelectChangeEvent
        /// </summary>
        /// <param name="e"></param>
        void OnChangeConversion(SelectionChangeEventArgs e)
        {
            // Steps through the conversions available for a generic thermometer's type, then
            // rebuilds the menu. Thermometers that are not generic keep their conversion.
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];
            Thermometer thermometer = ch.Thermometer;

            bool isReferenceJunction = ChannelIsInUseAsReferenceJunction(_channelIndex);

            // cannot change for non generic...
            if (!thermometer.IsGeneric)
            {
                return;
            }

            // The conversion list is built fresh on each step, so removing "None" below does not
            // affect later calls.
            List<string> conversionTypes = cfg.GetConversionTypes(thermometer.Type, true);

            // can't be None if we are a ref junction
            if (isReferenceJunction)
            {
                // Removing an entry that is not present leaves the list unchanged.
                conversionTypes.Remove("None");
            }

            int index = conversionTypes.IndexOf(thermometer.ConversionName);

            index += e.Change;

            // The low end clamps rather than wrapping: index 0 with a step of -1 stays at 0.
            // Stepping past the end wraps to 0.
            if (index < 0)
            {
                index = 0;
            }

            if (index >= conversionTypes.Count)
            {
                index = 0;
            }

            // A new conversion object is created from the chosen name each time, even when the
            // name is unchanged.
            thermometer.Conversion = cfg.CreateConversion(conversionTypes[index]);
            ch.Thermometer = thermometer;

            SetupMenu();
        }
        #endregion

        #region Range Switch
        private void OnToggleRange()
        {
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            // Only PRTs have a selectable range. It toggles between the 115 and 460 ranges and
            // ignores the direction of the step.
            if (ch.Thermometer.Type != ThermometerType.PRT)
            {
                return;
            }

            // Any range other than Range460 becomes Range460, and Range460 becomes Range115.
            ch.PrtRange = ch.PrtRange == PrtRange.Range460 ? PrtRange.Range115 : PrtRange.Range460;

            settingsMenu.Items[index] = ch.RangeText;
            settingsMenu.UpdateItem(index);
        }
        #endregion

        #region Units Selection
        /// <summary>
        /// Steps through the channel's available units and rewrites only this row. It clamps at the
        /// start and wraps to the first unit at the end: with 3 units, index 2 plus 1 gives 0.
        /// </summary>
        private void OnChangeUnits(SelectionChangeEventArgs e)
        {
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            List<Units> availableUnits = ch.AvailableUnits;

            // A single available unit leaves nothing to choose from.
            if (availableUnits.Count == 1)
            {
                return;
            }

            // this is an enum with an unknown number of values
            int units = availableUnits.IndexOf(ch.Units);

            // A current unit that is not in the list gives -1, so a step of +1 lands on the first
            // unit.
            units += e.Change;

            if (units < 0)
            {
                units = 0;
            }

            if (units >= availableUnits.Count)
            {
                units = 0;
            }

            ch.Units = availableUnits[units];

            settingsMenu.Items[index] = ch.UnitsText;
            settingsMenu.UpdateItem(index);
        }
        #endregion

        #region Reference Junction Selection
        /// <summary>
        /// Series of toggels for Setting reference internal <-> measured <-> zero
        /// </summary>
        /// <param name="e"></param>
        private void OnChangeReferenceJunction(SelectionChangeEventArgs e)
        {
            // Steps the value of the dual-purpose row. A PRT toggles its sense current, a
            // thermistor is held at 2 µA, and a thermocouple cycles through the reference junction
            // sources. Only this row is rewritten.
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            switch (ch.Thermometer.Type)
            {
                case ThermometerType.PRT:
                    // 1 mA becomes 1.414 mA, and every other value becomes 1 mA.
                    ch.SenseCurrent = (ch.SenseCurrent == SenseCurrent.OneMilliAmp ? SenseCurrent.OnePointFourOneFourMilliAmp : SenseCurrent.OneMilliAmp);
                    break;
                case ThermometerType.Thermistor:
                    ch.SenseCurrent = Instrument.SenseCurrent.TwoMicroAmp;
                    break;
                case ThermometerType.Thermocouple:
                    // is there more than one TC
                    List<Channel> refChannels = cfg.ConfigurableChannels.Where(c => !c.Thermometer.HasReferenceJunction && c.Thermometer.Conversion != null && c.IsEnabled && c.ChannelIndex != ch.ChannelIndex).ToList();

                    // Candidate reference channels are enabled configurable channels, other than
                    // this one, whose thermometer has a conversion and no reference junction of
                    // its own. Positions are 0 for Internal, 1 for Zero, and 2 onward for the
                    // candidates, so count is 2 plus the number of candidates.
                    int count = 2 + refChannels.Count;

                    int current = -1;
                    switch(ch.ReferenceJunction.Source)
                    {
                        case ReferenceJunction.MeasurementSource.Internal:
                            current = 0;
                            break;
                        case ReferenceJunction.MeasurementSource.Zero:
                            current = 1;
                            break;
                        // The stored index points into Configuration.Channels, so the channel is
                        // looked up there before its candidate position is found.
                        case ReferenceJunction.MeasurementSource.Channel:
                            Channel refChan = cfg.Channels[ch.ReferenceJunction.ChannelIndex];
                            int index2 = refChannels.IndexOf(refChan);
                            if (index2 >= 0)
                            {
                                current = 2 + index2;
                            }
                            else
                            {
                                // A referenced channel that is no longer a candidate is treated as
                                // sitting at the first candidate position.
                                current = 2;
                            }
                            break;
                    }

                    bool foundNextValue = false;
                    // A step that leaves the range re-enters from the opposite end. With 2
                    // candidates (count 4): position 3 plus 1 gives 4, then -1, then 0 (Internal).
                    // Position 0 minus 1 gives -1, then 4, then 3 (the last candidate).
                    while (!foundNextValue)
                    {
                        current += e.Change;

                        if (current >= 0 && current < count)
                        {
                            foundNextValue = true;
                        }
                        else
                        {
                            // roll over
                            current = (current == -1 ? count : -1);
                        }
                    }

                    switch (current)
                    {
                        case 0:
                            ch.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Internal;
                            break;
                        case 1:
                            ch.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Zero;
                            break;
                        default:
                            ch.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Channel;
                            // Candidate positions start at 2, so position p selects refChannels[p
                            // - 2]. The stored index is its position in Configuration.Channels.
                            Channel refChannel = refChannels[current - 2];
                            ch.ReferenceJunction.ChannelIndex = cfg.Channels.IndexOf(refChannel);
                            break;
                    }
                    break;
            }
            // Same text rule as SetupMenu uses for this row.
            settingsMenu.Items[index] = ch.Thermometer.HasSenseCurrent ? ch.SenseCurrent.Description() : ch.ReferenceJunction.ToString();
            settingsMenu.UpdateItem(index);
        }
        /// <summary>
        /// Select reference junction when thermocouple
        /// </summary>
        private void OnEditReferenceJunction()
        {
            // Offers the reference junction sources of a thermocouple in a list dialog. Other
            // thermometer types do nothing here, because their row shows sense current and has no
            // edit action.
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            if (ch.Thermometer.Type != ThermometerType.Thermocouple)
            {
                return;
            }
            // Same candidate filter as OnChangeReferenceJunction, so positions mean the same in
            // both methods.
            List<Channel> refChannels = cfg.ConfigurableChannels.Where(c => !c.Thermometer.HasReferenceJunction && c.Thermometer.Conversion != null && c.IsEnabled && c.ChannelIndex != ch.ChannelIndex).ToList();

            // Built from the same filter in the same order as refChannels, so after the two fixed
            // entries are inserted, items[p] names refChannels[p - 2].
            List<string> items = cfg.ConfigurableChannels.Where(c => !c.Thermometer.HasReferenceJunction && c.Thermometer.Conversion != null && c.IsEnabled && c.ChannelIndex != ch.ChannelIndex).Select(c => c.Name).ToList();

            items.Insert(0, tr("Internal"));
            items.Insert(1, tr("Zero"));

            // Works out the preselected position with the same mapping as the step handler.
            int current = -1;
            switch(ch.ReferenceJunction.Source)
            {
                case ReferenceJunction.MeasurementSource.Internal:
                    current = 0;
                    break;
                case ReferenceJunction.MeasurementSource.Zero:
                    current = 1;
                    break;
                case ReferenceJunction.MeasurementSource.Channel:
                    Channel refChan = cfg.Channels[ch.ReferenceJunction.ChannelIndex];
                    int index2 = refChannels.IndexOf(refChan);
                    if (index2 >= 0)
                    {
                        current = 2 + index2;
                    }
                    else
                    {
                        current = 2;
                    }
                    break;
            }
                


            // The dialog index maps back to a source through the same 0, 1 and 2-or-more layout.
            using (ListSelectionDialog refSelect = new ListSelectionDialog(items.ToArray(), current, tr("Select Reference Junction")))
            {
                if (refSelect.ShowDialog() == DialogResult.OK)
                {
                    current = refSelect.SelectedIndex;

                    switch (current)
                    {
                        case 0:
                            ch.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Internal;
                            break;
                        case 1:
                            ch.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Zero;
                            break;
                        default:
                            ch.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Channel;
                            Channel refChannel = refChannels[current - 2];
                            ch.ReferenceJunction.ChannelIndex = cfg.Channels.IndexOf(refChannel);
                            break;
                    }

                    settingsMenu.Items[index] = ch.Thermometer.HasSenseCurrent ? ch.SenseCurrent.Description() : ch.ReferenceJunction.ToString();
                    settingsMenu.UpdateItem(index);
                }
            }
        }
        #endregion

        #region Samples per Reading
        /// <summary>
        /// Changes samples per reading by the step and clamps the result to 1 to 100 without
        /// wrapping: 100 plus 1 stays 100.
        /// </summary>
        private void OnChangeSamples(SelectionChangeEventArgs e)
        {
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            int samples = ch.Samples;

            samples += e.Change;

            if (samples < 1)
            {
                samples = 1;
            }

            if (samples > 100)
            {
                samples = 100;
            }

            ch.Samples = samples;

            settingsMenu.Items[index] = ch.Samples.ToString(CultureInfo.InvariantCulture);
            settingsMenu.UpdateItem(index);
        }

        /// <summary>
        /// Direct entry with the same limits as stepping: 1 to 100.
        /// </summary>
        private void OnEditSamples()
        {
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            NumberEntryDialog numPad = new NumberEntryDialog(NumberEntryDialog.EntryType.Integer);
            numPad.Minimum = 1;
            numPad.Maximum = 100;
            numPad.Value = ch.Samples;
            
            if (numPad.ShowDialog() == DialogResult.OK)
            {
                ch.Samples = (int)numPad.Value;
                settingsMenu.Items[index] = ch.Samples.ToString(CultureInfo.InvariantCulture);
                settingsMenu.UpdateItem(index);
            }
        }
        #endregion

        #region Statistics Count
        /// <summary>
        /// Changes the number of readings kept for statistics, clamped to 1 to 1000 without
        /// wrapping.
        /// </summary>
        private void OnChangeStatisticsCount(SelectionChangeEventArgs e)
        {
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            int count = ch.StatisticsCount;

            count += e.Change;

            if (count < 1)
            {
                count = 1;
            }

            if (count > 1000)
            {
                count = 1000;
            }

            ch.StatisticsCount = count;

            settingsMenu.Items[index] = ch.StatisticsCount.ToString(CultureInfo.InvariantCulture);
            settingsMenu.UpdateItem(index);
        }

        /// <summary>
        /// Direct entry with the same limits as stepping: 1 to 1000.
        /// </summary>
        private void OnEditStatisticsCount()
        {
            int index = settingsMenu.SelectedIndex;
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[_channelIndex];

            NumberEntryDialog numPad = new NumberEntryDialog(NumberEntryDialog.EntryType.Integer);
            numPad.Minimum = 1;
            numPad.Maximum = 1000;
            numPad.Value = ch.StatisticsCount;
            if (numPad.ShowDialog() == DialogResult.OK)
            {
                ch.StatisticsCount = (int)numPad.Value;
                settingsMenu.Items[index] = ch.StatisticsCount.ToString(CultureInfo.InvariantCulture);
                settingsMenu.UpdateItem(index);
            }
        }
        #endregion

        #region Setpoint Profile
        /// <summary>
        /// Chooses the setpoint profile, but only while no profile is running. A running
        /// immediate-start profile can be stopped through a Yes/No question. A running profile tied
        /// to the log must be stopped through the log. In both cases the method returns without
        /// offering a choice.
        /// </summary>
        private void OnEditSetpointProfile()
        {
            SetpointControl setpoint = SetpointControl.Instance;

            if (setpoint.Running == true)
            {
                // Running profiles with any other start setting fall through to the selection
                // dialog below.
                if (setpoint.Profile.Start == SetpointTemperatureStart.Immediately)
                {
                    string question = tr("A setpoint profile is currently running. Would you like to stop it ?");

                    DialogResult result = WarningDialog.Show(question, tr("Profile already running"), WarningDialogButtons.YesNo, WarningDialogIcon.Question, Localisation.Instance.strings);
                    if (result == DialogResult.Yes)
                    {
                        Configuration.Instance.SetpointProfile = null;
                        setpoint.Stop();
                    }
                    return;
                }
                else if (setpoint.Profile.Start == SetpointTemperatureStart.ZeroMinutes)
                {
                    string question = tr("A setpoint profile is already running via the log") + "\r\n" + tr("To stop this stop the log");
                    WarningDialog.Show(question, tr("Cannot change profile"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
                    return;

                }
            }

            // One profile can be set to start immediately. Once its finished it should reset back to notstarted and wait for the log to be started
            // Other profiles will only be started by the log - results undefined if not done this way

            // almost identical to setting thermometer
            List<string> availableProfiles = new List<string>();
            // Position 0 is the translated "None", followed by every configured profile name in
            // key order.
            availableProfiles.Add(tr("None"));
            foreach (string profileName in Configuration.Instance.SetpointTemperatureProfiles.Keys)
            {
                availableProfiles.Add(profileName);
            }

            // A current name that is not in the list preselects "None".
            int index = availableProfiles.IndexOf(Configuration.Instance.SetpointProfileName);
            index = (index == -1) ? 0 : index;

            ListSelectionDialog selectionDialog = new ListSelectionDialog(availableProfiles.ToArray(),
                index, tr("Select Setpoint Profile"));
            if (selectionDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen name is stored, and SetpointProfile is then read back to decide
                // whether anything starts.
                Configuration.Instance.SetpointProfileName = availableProfiles[selectionDialog.SelectedIndex];

                // if the profile is set to start immediately it is started now,
                // otherwise it waits until the log is started

                SetpointTemperatureProfile config = Configuration.Instance.SetpointProfile;
                // A null profile starts nothing and shows no notice.
                if (config != null)
                {
                    // An immediate-start profile is started at once, after the notice is shown.
                    if (config.Start == SetpointTemperatureStart.Immediately)
                    {
                        string warning = tr("Setpoint profile will be started immediately");
                        WarningDialog.Show(warning, tr("Please Note"), WarningDialogButtons.OK,
                            WarningDialogIcon.Information, Localisation.Instance.strings);
                        setpoint.Start(config);
                    }
                    // A profile set to ZeroMinutes is not started here. The user is only told that
                    // it will start when saving starts.
                    if (config.Start == SetpointTemperatureStart.ZeroMinutes)
                    {
                        string warning = tr("Setpoint profile will be started as soon a 'start save' is selected");
                        WarningDialog.Show(warning, tr("Please Note"), WarningDialogButtons.OK,
                            WarningDialogIcon.Information, Localisation.Instance.strings);
                    }
                }
                // Rebuilds so the profile name row shows the new choice.
                SetupMenu();
            }
        }

        /// <summary>
        /// Shown in the Setpoint Status row, which exists only when a bath is present.
        /// </summary>
        private string _setpointStatus = "";
        /// <summary>
        /// Stores the status text and rebuilds every row, even when no setpoint rows are shown.
        /// </summary>
        public void UpdateSetpointStatus(string status)
        {
            _setpointStatus = status;
            SetupMenu();
        }
        #endregion

        #region Events handling
        /// <summary>
        /// Maps F1 to F4 to navigation keys 1 to 4. These keys are marked handled even when nobody
        /// subscribes to the event. All other keys pass through untouched.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    if (NavigationKeyPressed != null)
                    {
                        NavigationKeyPressed(this, new NavigationKeyEventArgs(Garribex.MilliK.Events.NavigationKey.NavigationKey1));
                    }
                    e.Handled = true;
                    break;
                case Keys.F2:
                    if (NavigationKeyPressed != null)
                    {
                        NavigationKeyPressed(this, new NavigationKeyEventArgs(Garribex.MilliK.Events.NavigationKey.NavigationKey2));
                    }
                    e.Handled = true;
                    break;
                case Keys.F3:
                    if (NavigationKeyPressed != null)
                    {
                        NavigationKeyPressed(this, new NavigationKeyEventArgs(Garribex.MilliK.Events.NavigationKey.NavigationKey3));
                    }
                    e.Handled = true;
                    break;
                case Keys.F4:
                    if (NavigationKeyPressed != null)
                    {
                        NavigationKeyPressed(this, new NavigationKeyEventArgs(Garribex.MilliK.Events.NavigationKey.NavigationKey4));
                    }
                    e.Handled = true;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// index is a position in ConfigurableChannels. Returns true if any other configurable
        /// channel, whose thermometer has a reference junction, takes that junction from this
        /// channel, comparing the stored reference index with this channel's ChannelIndex.
        /// </summary>
        private bool ChannelIsInUseAsReferenceJunction(int index)
        {
            Configuration cfg = Configuration.Instance;
            Channel ch = cfg.ConfigurableChannels[index];

            foreach (var channel in cfg.ConfigurableChannels)
            {
                // A channel that names itself as its reference does not count.
                if (channel.ChannelIndex != ch.ChannelIndex)
                {
                    if (channel.Thermometer.HasReferenceJunction && channel.ReferenceJunction.Source == ReferenceJunction.MeasurementSource.Channel)
                    {
                        if (channel.ReferenceJunction.ChannelIndex == ch.ChannelIndex)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
