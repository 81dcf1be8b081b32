/*
 * Runs the instrument's calibration-adjustment screens: after a password prompt it suspends
 * acquisition and leads the user from a header page of operator details to a menu of seven range
 * adjustments. All panels are stacked in one form with one visible at a time; the mode field
 * records which, and OnKeyDown dispatches F1–F4 by that mode, with the four on-screen buttons
 * routed through the same handler. Each calibration saves the current factor from Wrapper, and all
 * but the 115 mV one first write a neutral factor. It then samples a channel for 60 seconds,
 * dropping the first reading, and checks the mean and spread. It writes the new factor or restores
 * the old one, then returns to the menu. Selection menus carry their Mode in Tag so
 * OnEditSelection can choose entry dialogs and limits, and the calibration file can be exported to
 * a USB drive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garribex.MilliK.Calculation;
using Garribex.MilliK.Conversion;
using Garribex.MilliK.Dialogs;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;

namespace Garribex.MilliK.Forms
{
    public partial class CalibrationForm : Form
    {
        /// <summary>
        /// Display format for resistor values written back by EditDouble, for example 100.02
        /// becomes "100.02000". CalibrateResistance later reads the same text back with
        /// double.Parse.
        /// </summary>
        private const string ResistorFormat = "##0.00000";
        /// <summary>
        /// Six-decimal format shared by the millivolt, milliamp and known-temperature entries, for
        /// example 100 becomes "100.000000".
        /// </summary>
        private const string VoltageFormat = "##0.000000";
        /// <summary>
        /// Length in seconds of every sampling pass and the scale of the progress bar. The 115 Ω
        /// and 460 Ω ranges run two passes, so their bar maximum is 120 instead.
        /// </summary>
        private const int Seconds = 60;

        /// <summary>
        /// Optional callback for EditSelection, invoked with the new item only when the chosen
        /// value differs from the one already in the menu.
        /// </summary>
        private delegate void SelectionChangedDelegate(string newSelection);
        
        /// <summary>
        /// Identifies the visible panel. OnKeyDown and OnChangeSelection switch on the mode field,
        /// while OnEditSelection switches on the Mode stored in each menu's Tag.
        /// </summary>
        private enum Mode
        {
            Information,
            Menu,
            Test115Ohm,
            Test460Ohm,
            Test500K,
            Test0Mv,
            Test115Mv,
            TestCurrent,
            TestRjSensor
        }
        /// <summary>
        /// Current screen. Each Show*Panel method except ShowProgressPanel sets it, so during a
        /// calibration run it keeps the test mode that started it.
        /// </summary>
        private Mode mode;

        /// <summary>
        /// Builds the designer layout, then overwrites each designer caption with its localised
        /// text through tr, so the designer strings only act as lookup keys and defaults.
        /// </summary>
        public CalibrationForm()
        {
            this.InitializeComponent();
            this.dateLabel.Text = tr("Date:");
            this.label23.Text = tr("Date:");
			this.label2.Text = tr("Calibration");
			this.informationMenu.Labels[0] = tr("Name:");
			this.informationMenu.Labels[1] = tr("Company:");
            this.informationMenu.Labels[2] = tr("Location:");
            this.informationMenu.Labels[3] = tr("Room T/°C:");
            this.button1.Text = tr("Exit");
            this.label1.Text = tr("Please Select");
            this.commandMenu.Items[0] = tr("115Ω Range");
            this.commandMenu.Items[1] = tr("460Ω Range");
            this.commandMenu.Items[2] = tr("500k Range");
            this.commandMenu.Items[3] = tr("0mV Range");
            this.commandMenu.Items[4] = tr("115mV Range");
            this.commandMenu.Items[5] = tr("4-20mA Range");
            this.commandMenu.Items[6] = tr("RJ Sensor");
            this.label6.Text = tr("Enter details for standard and then press OK to adjust calibration:");
            this.captionLabel2.Text = tr("Attach a nominally 100Ω Resistor to Channel 1");
            this.captionLabel1.Text = tr("115Ω Range Calibration Adjustment:");
            this.voltage115mVChannelMenu.Labels[0] = tr("Channel");
            this.voltage115mVStandardsMenu.Labels[0] = tr("Voltage Applied (mV)");
            this.voltage115mVStandardsMenu.Labels[1] = tr("Standard S/N");
            this.voltage115mVStandardsMenu.Labels[2] = tr("Additional Info.");
            this.label9.Text = tr("Apply 100mV to the selected channel");
            this.label11.Text = tr("115mV Range Calibration Adjustment:");
            this.label7.Text = tr("Enter details for standards used and then press OK to adjust calibration:");
            this.label4.Text = tr("Please wait, performing calibration");
            this.rjSelectionMenu2.Labels[0] = tr("Known Temperature");
            this.rjSelectionMenu2.Labels[1] = tr("Thermocouple Type");
            this.rjSelectionMenu2.Labels[2] = tr("Thermocouple S/N");
			this.rjSelectionMenu2.Labels[3] = tr("Additional Info.");
			this.label18.Text = tr("Attach a calibrated thermocouple to the selected channel");
			this.label13.Text = tr("Enter details for standards used and then press OK to adjust calibration:");
			this.label20.Text = tr("RJ Sensor Calibration");
			this.label16.Text = tr("0mV Range Calibration Adjustment:");
            this.label14.Text = tr("Please ensure that nothing is connected to the selected channel then press OK to adjust calibration.");
            this.label21.Text = tr("Enter details for standards used and then press OK to adjust calibration:");
            this.currentCaptionLabel2.Text = tr("Apply a 9-21mA current to channel 3");
            this.currentCaptionLabel1.Text = tr("4-20mA Range Calibration Adjustment:");
			this.currentMenu.Labels[0] = tr("Current Applied");
			this.currentMenu.Labels[1] = tr("Standard S/N");
            // The F-key stored on each button is what OnButtonClick turns into a synthetic key
            // press, so button order must match the F1–F4 cases in OnKeyDown.
            this.button1.Tag = Keys.F1;
            this.button2.Tag = Keys.F2;
            this.button3.Tag = Keys.F3;
            this.button4.Tag = Keys.F4;
            // OnEditSelection casts these tags to Mode to pick its dialogs. The resistance tag set
            // here is replaced by ShowResistancePanel for the 460 Ω and 500 kΩ ranges.
            this.informationMenu.Tag = Mode.Information;
            this.resistanceMenu.Tag = Mode.Test115Ohm;
            this.voltage115mVStandardsMenu.Tag = Mode.Test115Mv;
            this.voltage0mVChannelMenu.Tag = Mode.Test0Mv;
            this.voltage115mVChannelMenu.Tag = Mode.Test115Mv;
            this.currentMenu.Tag = Mode.TestCurrent;
            this.rjSelectionMenu1.Tag = Mode.TestRjSensor;
            this.rjSelectionMenu2.Tag = Mode.TestRjSensor;
        }

        /// <summary>
        /// The password check runs at load time. On OK, acquisition is suspended and stays
        /// suspended until an F1 exit from the header or menu screens resumes it. On any other
        /// result the form closes without touching acquisition.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (PasswordDialog.PromptForCalibrationPassword() == DialogResult.OK)
            {
                Acquisition.Instance.Suspend();
                // Fills the date label before the header panel is shown, so the current date
                // appears on first display.
                this.BeginEdit();
                this.ShowHeaderPanel();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Mouse or touch selection on the command menu. The index order matches the designer's
        /// commandMenu items and repeats the mapping used for F4 in Menu mode.
        /// </summary>
        private void OnExecuteCommand(object sender, CommandEventArgs e)
        {          
            switch (e.Index)
            {
                case 0:
                    this.ShowResistancePanel(Mode.Test115Ohm);
                    break;
            
                case 1:
                    this.ShowResistancePanel(Mode.Test460Ohm);
                    break;

                case 2:
                    this.ShowResistancePanel(Mode.Test500K);
                    break;

                case 3:
                    this.Show0mVPanel();
                    break;

                case 4:
                    this.Show115mVPanel();
                    break;

                case 5:
                    this.ShowCurrentPanel();
                    break;

                case 6:
                    this.ShowRJPanel();
                    break;
            }
        }

        /// <summary>
        /// Central dispatcher for the F1–F4 keys, reached both from real key presses (the form has
        /// KeyPreview set) and from OnButtonClick. The meaning of each key depends on the mode
        /// field; keys not listed for a mode are ignored.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (this.mode)
            {
                case Mode.Information:
                    switch (e.KeyCode)
                    {
                        // Leaving from the header screen resumes the acquisition that OnLoad
                        // suspended before closing the form.
                        case Keys.F1:
                            Acquisition.Instance.Resume();
							Close();
                            break;

                        case Keys.F2:
                            this.informationMenu.Focus();
                            break;

                        // Export shows its own dialogs, so focus is handed back to the information
                        // menu afterwards to keep keyboard navigation working.
                        case Keys.F3:
                            this.ExportCalibrationFile();
                            this.informationMenu.Focus();
                            break;

                        // Operator details must all be non-blank; only then are they written to
                        // the instrument with SetCalibrationHeader and the range menu is shown.
                        case Keys.F4:
                            if (this.ValidateHeader()) 
                            {
                                this.SetCalibrationHeader();
                                this.ShowMenuPanel();
                            }
                            break;
                    }
                    break;

                case Mode.Menu:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            Acquisition.Instance.Resume();
                            Close();
                            break;

                        case Keys.F2:
                            break;

                        // Export here returns focus to the menu panel rather than the command
                        // menu.
                        case Keys.F3:
                            this.ExportCalibrationFile();
                            this.menuPanel.Focus();
                            break;

                        case Keys.F4:
                            // Starts the highlighted range, the same mapping as OnExecuteCommand.
                            // A SelectedIndex of -1 matches no case and does nothing.
                            switch (this.commandMenu.SelectedIndex)
                            {
                                case 0:
                                    this.ShowResistancePanel(Mode.Test115Ohm);
                                    break;
                            
                                case 1:
                                    this.ShowResistancePanel(Mode.Test460Ohm);
                                    break;

                                case 2:
                                    this.ShowResistancePanel(Mode.Test500K);
                                    break;

                                case 3:
                                    this.Show0mVPanel();
                                    break;

                                case 4:
                                    this.Show115mVPanel();
                                    break;

                                case 5:
                                    this.ShowCurrentPanel();
                                    break;

                                case 6:
                                    this.ShowRJPanel();
                                    break;
                            }
                            break;
                    }
                    break;

                // In every test mode F1 goes back to the menu without writing anything, and F4
                // validates the entries before starting the matching calibration.
                case Mode.Test115Ohm:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            this.ShowMenuPanel();
                            break;

                        case Keys.F4:
                            if (this.ValidateResistanceEntries())
                            {
                                this.CalibrateResistance(PrtRange.Range115);
                            }
                            break;
                    }
                    break;

                case Mode.Test460Ohm:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            this.ShowMenuPanel();
                            break;

                        case Keys.F4:
                            if (this.ValidateResistanceEntries())
                            {
                                this.CalibrateResistance(PrtRange.Range460);
                            }
                            break;
                    }
                    break;

                case Mode.Test500K:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            this.ShowMenuPanel();
                            break;

                        case Keys.F4:
                            if (this.ValidateResistanceEntries())
                            {
                                this.CalibrateResistance(PrtRange.Range500K);
                            }
                            break;
                    }
                    break;

                case Mode.Test0Mv:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            this.ShowMenuPanel();
                            break;

                        case Keys.F4:
                        	// The 0 mV test has no validation step. The channel number defaults to
                        	// 1 if the menu text does not parse, and Calibrate0mV maps that number
                        	// to a channel index itself.
                        	int channelNumber = 1;
                        	try
	                        {
	                            channelNumber = int.Parse(this.voltage0mVChannelMenu.Items[0]);
	                        }
	                        catch
	                        {
	                        }
                            this.Calibrate0mV(channelNumber);
                            break;
                    }
                    break;
                            
                case Mode.Test115Mv:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            this.ShowMenuPanel();
                            break;

                        case Keys.F4:
                            if (this.Validate115mVEntries())
                            {
                                // The menu holds a one-based channel number ("1" or "2"), and
                                // Calibrate115mV builds its Channel from a zero-based index, hence
                                // the subtraction below. For example, "2" gives index 1.
                                int channelIndex = 0;
                                try
                                {
                                    channelIndex = int.Parse(this.voltage115mVChannelMenu.Items[0]);
                                }
                                catch
                                {
                                }
                                this.Calibrate115mV(channelIndex - 1);
                            }
                            break;
                    }
                    break;

                case Mode.TestCurrent:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            this.ShowMenuPanel();
                            break;

                        case Keys.F4:
                            if (this.ValidateCurrentEntries())
                            {
								 this.CalibrateCurrent();
                            }
                            break;
                    }
                    break;

                case Mode.TestRjSensor:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            this.ShowMenuPanel();
                            break;

                        case Keys.F4:
                            if (this.ValidateRJEntries())
                            {
                                // Same parse as ValidateRJEntries. The configured Channel found
                                // here supplies both the index and the thermocouple conversion
                                // used by CalibrateRjSensor.
                                int channelNumber = 1;
                                try
                                {
                                    channelNumber = int.Parse(this.rjSelectionMenu1.Items[0]);
                                }
                                catch
                                {
                                }
                                Channel channel = Configuration.Instance.Channels.FirstOrDefault(c => c.ChannelNumber == channelNumber);
                                this.CalibrateRjSensor(channel);
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Converts a click on one of the four bottom buttons into the F-key stored in its Tag by
        /// the constructor, so clicks and keys share one code path.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            Control button = sender as Control;
            if (button != null)
            {
                this.OnKeyDown(this, new KeyEventArgs((Keys)button.Tag));
            }
        }

        /// <summary>
        /// Steps a channel selector when the user scrolls it; e.Change is added to the current
        /// position. Only the 0 mV, 115 mV and RJ channel menus change their value here; in other
        /// modes the sender is only redrawn.
        /// </summary>
        private void OnChangeSelection(object sender, SelectionChangeEventArgs e)
        {
            SelectionMenu menu = sender as SelectionMenu;

            switch (this.mode)
            {
                case Mode.Test0Mv:
                    // The 0 mV test offers only configurable channels that are neither transducer
                    // nor expansion channels, as invariant-culture strings so they compare equal
                    // to the menu text.
                    List<string> items = Configuration.Instance.ConfigurableChannels.Where(c => !c.IsTransducer && 
                        !c.IsExpansion).Select(c => c.ChannelNumber.ToString(CultureInfo.InvariantCulture)).ToList();
                    // Position wraps at both ends. With items ["1","2","3","4"] and "4" shown, +1
                    // gives 4, which wraps to 0, so "1" appears. If the shown text is not in the
                    // list, IndexOf gives -1, so +1 lands on the first item and -1 on the last.
                    int position = items.IndexOf(this.voltage0mVChannelMenu.Items[0]);
                    position += e.Change;
                    if (position < 0) position = items.Count - 1;
                    if (position >= items.Count) position = 0;
                    this.voltage0mVChannelMenu.Items[0] = items[position];
                    break;

                case Mode.Test115Mv:
                    // Only two channels are offered for 115 mV, so any change simply toggles
                    // between "1" and "2" regardless of e.Change.
                    if (sender == this.voltage115mVChannelMenu)
                    {
                        if (this.voltage115mVChannelMenu.Items[0] == "1")
                        {
                            this.voltage115mVChannelMenu.Items[0] = "2";
                        }
                        else
                        {
                            this.voltage115mVChannelMenu.Items[0] = "1";
                        }
                    }
                    break;

                case Mode.TestRjSensor:
                    // Unlike the 0 mV list, RJ candidates exclude transducer channels but keep
                    // expansion channels; wraparound works as for 0 mV.
                    List<string> channels = Configuration.Instance.ConfigurableChannels.Where(c => !c.IsTransducer).Select(c => 
                        c.ChannelNumber.ToString(CultureInfo.InvariantCulture)).ToList();
                    int channel = channels.IndexOf(this.rjSelectionMenu1.Items[0]);
                    channel += e.Change;
                    if (channel < 0) channel = channels.Count - 1;
                    if (channel >= channels.Count) channel = 0;
                    this.rjSelectionMenu1.Items[0] = channels[channel];
                    break;
            }

            // The menu text was changed directly in Items, so the sender is redrawn to show it.
            if (menu != null)
            {
                menu.Refresh();
            }
        }

        /// <summary>
        /// Opens the entry dialog for the row the user chose to edit. The menu's Tag, not the
        /// form's mode, selects the case; the resistance limits depend on which range
        /// ShowResistancePanel last stored there.
        /// </summary>
        private void OnEditSelection(object sender, SelectionEditEventArgs e)
        {
            SelectionMenu menu = sender as SelectionMenu;
            if (menu == null) return;
            // Every menu wired to this handler has a Mode stored in Tag by the constructor or
            // ShowResistancePanel, so the cast relies on that setup.
            Mode tag = (Mode)menu.Tag;

            switch (tag)
            {
                case Mode.Information:
                    switch (e.Index)
                    {
                        case 0:
                            // Header fields are free text of at most 30 characters. Room
                            // temperature is also taken as text, so ValidateHeader only checks
                            // that it is non-blank.
                            this.EditText(menu, e.Index, 30, tr("Please enter your name"));
                            break;

                        case 1:
                            this.EditText(menu, e.Index, 30, tr("Please enter the company name"));
                            break;

                        case 2:
                            this.EditText(menu, e.Index, 30, tr("Please enter your location"));
                            break;
                            
                        case 3:
                            this.EditText(menu, e.Index, 30, tr("Please enter the room temperature"));
                            break;
                    }                   
                    break;

                case Mode.Test115Ohm:
                    switch (e.Index)
                    {
                        case 0:
                            // Resistor entry is limited to 90–110 Ω here, 360–440 Ω for the 460 Ω
                            // range and 390000–580000 Ω for the 500 kΩ range. These limits are
                            // enforced by the number dialog's Minimum and Maximum.
                            this.EditDouble(menu, e.Index, ResistorFormat, tr("Please enter the resistor value (Ω)"), 90, 110);
                            break;
                            
                        case 1:
                            this.EditText(menu, e.Index, 15, tr("Please enter the resistor serial number"));
                            break;
                    }
                    break;

                case Mode.Test460Ohm:
                    switch (e.Index)
                    {
                        case 0:
                            this.EditDouble(menu, e.Index, ResistorFormat, tr("Please enter the resistor value (Ω)"), 360, 440);
                            break;
                            
                        case 1:
                            this.EditText(menu, e.Index, 15, tr("Please enter the resistor serial number"));
                            break;
                    }
                    break;

                case Mode.Test500K:
                    switch (e.Index)
                    {
                        case 0:
                            this.EditDouble(menu, e.Index, ResistorFormat, tr("Please enter the resistor value (Ω)"), 390000, 580000);
                            break;
                            
                        case 1:
                            this.EditText(menu, e.Index, 15, tr("Please enter the resistor serial number"));
                            break;
                    }
                    break;

                case Mode.Test0Mv:
                    // Recomputes the same channel list that OnChangeSelection steps through, so
                    // the dialog and the scroll selector offer identical choices.
                    string[] channels = Configuration.Instance.ConfigurableChannels.Where(c => !c.IsTransducer && 
                        !c.IsExpansion).Select(c => c.ChannelNumber.ToString(CultureInfo.InvariantCulture)).ToArray();
                    // No change callback is passed, so the chosen channel is only stored in the
                    // menu text and read back when F4 starts the test.
                    this.EditSelection(menu, 0, channels, tr("Please enter the channel to be tested"), null);
                    this.voltage0mVChannelMenu.Refresh();
                    break;

                case Mode.Test115Mv:
                    if (sender == this.voltage115mVChannelMenu)
                    {
                        // Fixed two-channel choice matching the toggle in OnChangeSelection.
                        this.EditSelection(menu, 0, new string[] { "1", "2" }, tr("Please enter the channel to be tested"), null);
                    }
                    if (sender == this.voltage115mVStandardsMenu)
                    {
                        switch (e.Index)
                        {
                            case 0:
                                // The applied voltage must lie between 90 and 110 mV, around the
                                // 100 mV the panel instructions ask for.
                                this.EditDouble(menu, e.Index, VoltageFormat, tr("Please enter the voltage applied (mV)"), 90, 110);
                                break;

                            case 1:
                                this.EditText(menu, e.Index, 15, tr("Please enter the standard serial number"));
                                break;

                            case 2:
                                this.EditText(menu, e.Index, 15, tr("Please enter any additional information"));
                                break;
                        }
                    }
                    break;

                case Mode.TestCurrent:
                    switch (e.Index)
                    {
                        case 0:
                            // Current applied is limited to 9–21 mA, matching the panel caption,
                            // and uses the six-decimal voltage format.
                            this.EditDouble(menu, e.Index, VoltageFormat, tr("Please enter the current applied (mA)"), 9, 21);
                            break;

                        case 1:
                            this.EditText(menu, e.Index, 15, tr("Please enter the standard serial number"));
                            break;
                    }
                    break;

                case Mode.TestRjSensor:
                    if (sender == this.rjSelectionMenu1)
                    {
                        string[] channelNumbers = Configuration.Instance.ConfigurableChannels.Where(c => !c.IsTransducer).Select(c =>
                                c.ChannelNumber.ToString(CultureInfo.InvariantCulture)).ToArray();
                        this.EditSelection(menu, 0, channelNumbers, tr("Please enter the channel"), null);
                    }
                    if (sender == this.rjSelectionMenu2)
                    {
                        switch (e.Index)
                        {
                            case 0:
                                // Known temperature in °C is accepted from -100 to 999 and later
                                // becomes the cold-junction temperature for the conversion in
                                // CalibrateRjSensor.
                                this.EditDouble(menu, e.Index, VoltageFormat, tr("Please enter the known temperature (°C)"), -100, 999);
                                break;

                            case 1:
                                this.EditText(menu, e.Index, 20, tr("Please enter the type of thermocouple"));
                                break;

							case 2:
								this.EditText(menu, e.Index, 20, tr("Please enter the serial no of the thermocouple"));
								break;

                            case 3:
                                this.EditText(menu, e.Index, 40, tr("Please enter any additional information"));
                                break;
                        }
                    }
                    break;
            }                   
            // Redraws whichever menu raised the event so an edited value is visible immediately.
            menu.Refresh();
        }

        /// <summary>
        /// Stamps the header with today's date in the configured date format; it is display-only
        /// and not sent with the identification.
        /// </summary>
        private void BeginEdit()
        {
			this.dateLabel.Text = DateTime.Now.ToString(Configuration.Instance.DateFormat);
        }

        /// <summary>
        /// Requires all four header fields to be non-blank after trimming. The first empty field is
        /// reported and selected so the user lands on it, and later fields are not checked until it
        /// is filled.
        /// </summary>
        private bool ValidateHeader()
        {
            if (informationMenu.Items[0].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter a name of the calibration"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                informationMenu.SelectedIndex = 0;
                return false;
            }
            if (informationMenu.Items[1].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter a company name"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                informationMenu.SelectedIndex = 1;
                return false;
            }
            if (informationMenu.Items[2].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter a location"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                informationMenu.SelectedIndex = 2;
                return false;
            }
            if (informationMenu.Items[3].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter a room temperature"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                informationMenu.SelectedIndex = 3;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both resistor value and serial number must be entered. The value's range was already
        /// enforced when it was typed, so only emptiness is checked here.
        /// </summary>
        private bool ValidateResistanceEntries()
        {
            if (this.resistanceMenu.Items[0].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter a resistor value"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.resistanceMenu.SelectedIndex = 0;
                return false;
            }
            if (this.resistanceMenu.Items[1].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter a resistor serial number"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.resistanceMenu.SelectedIndex = 1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks only the applied voltage and the standard serial number; the additional-info row
        /// may stay blank.
        /// </summary>
        private bool Validate115mVEntries()
        {
            if (this.voltage115mVStandardsMenu.Items[0].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter the voltage applied"), tr("Could not continue"), WarningDialogButtons.OK,
                    WarningDialogIcon.Error, Localisation.Instance.strings);
                // Clearing the channel menu's selection leaves only the failing standards row
                // highlighted, since the two menus are linked as next and previous of each other.
                this.voltage115mVChannelMenu.SelectedIndex = -1;
                this.voltage115mVStandardsMenu.SelectedIndex = 0;
                this.voltage115mVStandardsMenu.Focus();
                return false;
            }
            if (this.voltage115mVStandardsMenu.Items[1].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter a standard serial number"), tr("Could not continue"), WarningDialogButtons.OK,
                    WarningDialogIcon.Error, Localisation.Instance.strings);
                this.voltage115mVChannelMenu.SelectedIndex = -1;
                this.voltage115mVStandardsMenu.SelectedIndex = 1;
                this.voltage115mVStandardsMenu.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both the applied current and the standard serial number must be present before
        /// CalibrateCurrent may run.
        /// </summary>
        private bool ValidateCurrentEntries()
        {
            if (this.currentMenu.Items[0].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter the current applied"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.currentMenu.SelectedIndex = 0;
                return false;
            }
            if (this.currentMenu.Items[1].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter a standard serial number"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.currentMenu.SelectedIndex = 1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The selected channel must exist in the configuration, be set up for a thermocouple and
        /// have a conversion, because CalibrateRjSensor uses that conversion. Then the known
        /// temperature, thermocouple type and serial number are required; additional info is
        /// optional.
        /// </summary>
        private bool ValidateRJEntries()
        {
            // The menu only ever holds values from the channel lists or its designer default "1",
            // so this parse expects a plain integer.
            int channelNumber = int.Parse(this.rjSelectionMenu1.Items[0]);
            Channel channel = Configuration.Instance.Channels.FirstOrDefault(c => c.ChannelNumber == channelNumber);
            if (channel == null)
            {
                // An unknown channel number fails validation silently, with no dialog shown.
                return false;
            }
            if (channel.Thermometer.Type != ThermometerType.Thermocouple)
            {
                WarningDialog.Show(tr("The selected channel needs to be set up for a thermocouple"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.rjSelectionMenu1.SelectedIndex = 0;
                this.rjSelectionMenu1.Focus();
                this.rjSelectionMenu2.SelectedIndex = -1;
                return false;
            }
            if (channel.Thermometer.Conversion == null)
            {
                WarningDialog.Show(tr("The thermometer on the selected channel does not have a conversion specified"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.rjSelectionMenu1.SelectedIndex = 0;
                this.rjSelectionMenu1.Focus();
                this.rjSelectionMenu2.SelectedIndex = -1;
                return false;
            }
            // For entry errors the channel menu is deselected and the failing row of the second
            // menu is selected and focused, so only one highlight is shown.
            if (this.rjSelectionMenu2.Items[0].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter the known temperature"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.rjSelectionMenu1.SelectedIndex = -1;
                this.rjSelectionMenu2.SelectedIndex = 0;
                this.rjSelectionMenu2.Focus();
                return false;
            }
            if (this.rjSelectionMenu2.Items[1].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter the type of thermocouple attached"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.rjSelectionMenu1.SelectedIndex = -1;
                this.rjSelectionMenu2.SelectedIndex = 1;
                this.rjSelectionMenu2.Focus();
                return false;
            }
            if (this.rjSelectionMenu2.Items[2].Trim() == "")
            {
                WarningDialog.Show(tr("Please enter the serial number of the attached thermocouple"), tr("Could not continue"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                this.rjSelectionMenu1.SelectedIndex = -1;
                this.rjSelectionMenu2.SelectedIndex = 2;
                this.rjSelectionMenu2.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the operator-details page and hides every other panel. The button captions line up
        /// with the F1 Cancel, F3 Export and F4 OK handlers for Information mode, and F2 is left
        /// blank.
        /// </summary>
        private void ShowHeaderPanel()
        {
            this.mode = Mode.Information;
            this.headerPanel.Visible = true;
            this.menuPanel.Visible = false;
            this.resistancePanel.Visible = false;
            this.voltage0mVPanel.Visible = false;
            this.voltage115mVPanel.Visible = false;
            this.currentPanel.Visible = false;
            this.rjPanel.Visible = false;
            this.progressPanel.Visible = false;
            this.headerPanel.BringToFront();
            this.informationMenu.SelectedIndex = 0;
            this.informationMenu.Focus();
            this.SetButtonText(tr("Cancel"), "", tr("Export"), tr("OK"));
        }

        /// <summary>
        /// Returns to the range menu, which every calibration method calls when it finishes. The
        /// selection resets to the first range.
        /// </summary>
        private void ShowMenuPanel()
        {
            this.mode = Mode.Menu;
            this.headerPanel.Visible = false;
            this.menuPanel.Visible = true;
            this.resistancePanel.Visible = false;
            this.voltage0mVPanel.Visible = false;
            this.voltage115mVPanel.Visible = false;
            this.currentPanel.Visible = false;
            this.rjPanel.Visible = false;
            this.progressPanel.Visible = false;
            this.menuPanel.BringToFront();
            this.commandMenu.SelectedIndex = 0;
            this.commandMenu.Focus();
            this.SetButtonText(tr("Cancel"), "", tr("Export"), tr("OK"));
            // Pumps pending messages so the newly shown panel paints before any long calibration
            // work that may follow.
            Application.DoEvents();
        }

        /// <summary>
        /// One panel serves all three resistance ranges. The captions and the menu Tag are switched
        /// per range so OnEditSelection applies the right value limits, and both entries are
        /// cleared so values from a previous range are never reused.
        /// </summary>
        private void ShowResistancePanel(Mode testMode)
        {
            this.mode = testMode;
            this.headerPanel.Visible = false;
            this.menuPanel.Visible = false;
            this.resistancePanel.Visible = true;
            this.voltage0mVPanel.Visible = false;
            this.voltage115mVPanel.Visible = false;
            this.rjPanel.Visible = false;
            this.currentPanel.Visible = false;
            this.rjPanel.Visible = false;
            this.progressPanel.Visible = false;
            switch (testMode)
            {
                case Mode.Test115Ohm:
                    this.resistanceMenu.Tag = Mode.Test115Ohm;
                    this.captionLabel1.Text = tr("115Ω Range Calibration Adjustment:");
                    // The instruction caption is replaced here, so the constructor's translation
                    // of the 100 Ω text is only seen if this method never runs.
                    this.captionLabel2.Text = tr("Attach a nominally 100Ω Range Resistor to Channel 1");
					break;

                case Mode.Test460Ohm:
                    this.resistanceMenu.Tag = Mode.Test460Ohm;
                    this.captionLabel1.Text = tr("460Ω Range Calibration Adjustment:");
                    this.captionLabel2.Text = tr("Attach a nominally 400Ω Range Resistor to Channel 1");
					break;

				case Mode.Test500K:
					this.resistanceMenu.Tag = Mode.Test500K;
                    this.captionLabel1.Text = tr("500kΩ Range Calibration Adjustment:");
                    this.captionLabel2.Text = tr("Attach a nominally 400kΩ Range Resistor to Channel 1");
					break;
            }
            this.resistanceMenu.Items[0] = "";
            this.resistanceMenu.Items[1] = "";
            this.resistancePanel.BringToFront();
            this.resistanceMenu.SelectedIndex = 0;
            this.resistanceMenu.Focus();
            // F3 Export is not offered on test screens; OnKeyDown has no F3 case for them.
            this.SetButtonText(tr("Cancel"), "", "", tr("OK"));
            Application.DoEvents();
        }

        private void Show0mVPanel()
        {
            this.mode = Mode.Test0Mv;
            this.headerPanel.Visible = false;
            this.menuPanel.Visible = false;
            this.resistancePanel.Visible = false;
            this.voltage0mVPanel.Visible = true;
            this.voltage115mVPanel.Visible = false;
            this.currentPanel.Visible = false;
            this.rjPanel.Visible = false;
            this.progressPanel.Visible = false;
            this.voltage0mVPanel.BringToFront();
            // The channel entry is not cleared, so the last chosen channel stays selected between
            // visits.
            this.voltage0mVChannelMenu.SelectedIndex = 0;
            this.voltage0mVChannelMenu.Focus();
            this.SetButtonText(tr("Cancel"), "", "", tr("OK"));
            Application.DoEvents();
        }

        private void Show115mVPanel()
        {
            this.mode = Mode.Test115Mv;
            this.headerPanel.Visible = false;
            this.menuPanel.Visible = false;
            this.resistancePanel.Visible = false;
            this.voltage0mVPanel.Visible = false;
            this.voltage115mVPanel.Visible = true;
            this.currentPanel.Visible = false;
            this.rjPanel.Visible = false;
            this.progressPanel.Visible = false;
            this.voltage115mVPanel.BringToFront();
            this.voltage115mVChannelMenu.SelectedIndex = 0;
            this.voltage115mVChannelMenu.Focus();
            // The channel row gets the initial selection and the standards menu starts unselected.
            // Entries from a previous run are cleared so ValidateRJ-style emptiness checks force a
            // fresh entry.
            this.voltage115mVStandardsMenu.SelectedIndex = -1;
            this.voltage115mVStandardsMenu.Items[0] = "";
            this.voltage115mVStandardsMenu.Items[1] = "";
            this.voltage115mVStandardsMenu.Items[2] = "";
            this.SetButtonText(tr("Cancel"), "", "", tr("OK"));
            Application.DoEvents();
        }

        /// <summary>
        /// Clears the current and serial number each time, so every 4-20 mA run needs new entries.
        /// </summary>
        private void ShowCurrentPanel()
        {
			this.mode = Mode.TestCurrent;
            this.headerPanel.Visible = false;
            this.menuPanel.Visible = false;
            this.resistancePanel.Visible = false;
            this.voltage0mVPanel.Visible = false;
            this.voltage115mVPanel.Visible = false;
            this.rjPanel.Visible = false;
            this.currentPanel.Visible = true;
            this.rjPanel.Visible = false;
            this.progressPanel.Visible = false;
            this.currentMenu.Items[0] = "";
            this.currentMenu.Items[1] = "";
            this.currentPanel.BringToFront();
            this.currentMenu.SelectedIndex = 0;
            this.currentMenu.Focus();
            this.SetButtonText(tr("Cancel"), "", "", tr("OK"));
            Application.DoEvents();
        }

        /// <summary>
        /// Clears all four standard details but keeps the previously selected channel number in the
        /// first menu.
        /// </summary>
        private void ShowRJPanel()
        {
            this.mode = Mode.TestRjSensor;
            this.headerPanel.Visible = false;
            this.menuPanel.Visible = false;
            this.resistancePanel.Visible = false;
            this.voltage0mVPanel.Visible = false;
            this.voltage115mVPanel.Visible = false;
            this.currentPanel.Visible = false;
            this.rjPanel.Visible = true;
            this.progressPanel.Visible = false;
            this.rjSelectionMenu2.Items[0] = "";
            this.rjSelectionMenu2.Items[1] = "";
            this.rjSelectionMenu2.Items[2] = "";
            this.rjSelectionMenu2.Items[3] = "";
            this.rjPanel.BringToFront();
            this.rjSelectionMenu1.SelectedIndex = 0;
            this.rjSelectionMenu1.Focus();
            this.rjSelectionMenu2.SelectedIndex = -1;
            this.SetButtonText(tr("Cancel"), "", "", tr("OK"));
            Application.DoEvents();
        }

        /// <summary>
        /// Covers the form with the progress panel and blanks all buttons. Mode is not changed, so
        /// the test mode that started the run is still active afterwards.
        /// </summary>
        private void ShowProgressPanel()
        {
	        this.headerPanel.Visible = false;
            this.menuPanel.Visible = false;
            this.resistancePanel.Visible = false;
            this.voltage0mVPanel.Visible = false;
            this.voltage115mVPanel.Visible = false;
            this.progressPanel.Visible = true;
            this.progressPanel.BringToFront();
            this.SetButtonText("", "", "", "");
            Application.DoEvents();
        }

        /// <summary>
        /// Sets all four captions at once and invalidates each button so it repaints. A blank
        /// caption marks a key with no action on the current screen.
        /// </summary>
        private void SetButtonText(string button1Text, string button2Text, string button3Text, string button4Text)
        {
            this.button1.Text = button1Text;
            this.button1.Invalidate();

            this.button2.Text = button2Text;
            this.button2.Invalidate();

            this.button3.Text = button3Text;
            this.button3.Invalidate();

            this.button4.Text = button4Text;
            this.button4.Invalidate();

            // ReverseOnFocus is enabled only for buttons that currently have a caption.
            this.button1.ReverseOnFocus = this.button1.Text != "";
            this.button2.ReverseOnFocus = this.button2.Text != "";
            this.button3.ReverseOnFocus = this.button3.Text != "";
            this.button4.ReverseOnFocus = this.button4.Text != "";
        }

        /// <summary>
        /// Opens a date-only dialog on a menu row and writes the result back in the given format.
        /// Cancel leaves the row unchanged.
        /// </summary>
        private void EditDate(SelectionMenu selectionMenu, int field, string caption, string format)
        {
            DateTime dateTime = DateTime.MaxValue;
            try
            {
                // The parse culture is chosen from the format: a format starting with "dd" is read
                // day-first as en-GB, anything else as en-US. Text that does not parse leaves
                // DateTime.MaxValue as the dialog's starting date.
                string cultureSpec = format.ToLower().StartsWith("dd") ? "en-GB" : "en-US";
                dateTime = DateTime.Parse(selectionMenu.Items[field], new CultureInfo(cultureSpec));
            }
            catch
            {
            }
            using (DateEntryDialog theDialog = new DateEntryDialog())
            {
                theDialog.Caption = caption;
                theDialog.EnterTime = false;
                theDialog.EnterFormat = false;
                theDialog.Date = dateTime;
                theDialog.ShowDialog();
                if (theDialog.DialogResult == DialogResult.OK)
                {
                    selectionMenu.Items[field] = theDialog.Date.ToString(format);
                }
            }
        }

        /// <summary>
        /// Opens a numeric dialog seeded with the row's current value, limited to the given range,
        /// and on OK writes the value back formatted. Cancel keeps the old text.
        /// </summary>
        private void EditDouble(SelectionMenu selectionMenu, int field, string format, string caption, double minimumValue, double maxmimumValue)
        {
            double initialValue = 0;
            try
            {
                // Blank or non-numeric text starts the dialog at 0.
                initialValue = double.Parse(selectionMenu.Items[field]);
            }
            catch
            {
            }
            using (NumberEntryDialog theDialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Double))
            {
                theDialog.Caption = caption;
                theDialog.Value = initialValue;
                theDialog.Format = format;
                theDialog.Minimum = minimumValue;
                theDialog.Maximum = maxmimumValue;
                theDialog.ShowDialog();
                if (theDialog.DialogResult == DialogResult.OK)
                {
                    // Formatting here and parsing in the calibration methods both use the current
                    // culture, so the stored text reads back as the same number.
                    selectionMenu.Items[field] = ((double) theDialog.Value).ToString(format);
                }
            }
        }

        /// <summary>
        /// Opens a text dialog limited to maxSize characters and stores the result only on OK. A
        /// null row is treated as empty.
        /// </summary>
        private void EditText(SelectionMenu selectionMenu, int field, int maxSize, string caption)
        {
            string initialValue = selectionMenu.Items[field] ?? String.Empty;

            using (var theDialog = new TextEntryDialog())
            {
                theDialog.UnderscoreIsDot = true;
                theDialog.Caption = caption;
                // Row text starting with "<" is treated as a placeholder and not offered for
                // editing, so the user starts from an empty field.
                theDialog.Text = initialValue.StartsWith("<") ? "" : initialValue;
                theDialog.MaxSize = maxSize;
                theDialog.ShowDialog();
                if (theDialog.DialogResult == DialogResult.OK)
                {
                    selectionMenu.Items[field] = theDialog.Text;
                }
            }
         }

        /// <summary>
        /// Lets the user pick one of the given items for a menu row. The row is updated on OK, and
        /// the callback runs only when the choice differs from the previous text.
        /// </summary>
        private void EditSelection(SelectionMenu selectionMenu, int field, string[] items, string caption, SelectionChangedDelegate onSelectionChanged)
        {
            // With no items there is nothing to choose, so no dialog is shown and the row is left
            // unchanged.
            if (items.Length == 0)
            {
                return;
            }
            string initialValue = selectionMenu.Items[field];
            using (var theDialog = new ListSelectionDialog())
            {
                theDialog.Caption = caption;
                theDialog.Items = items;
                // An empty row preselects the first item; otherwise the current text is offered,
                // for example "3" if channel 3 was chosen before.
                theDialog.SelectedItem = initialValue != "" ? initialValue : items[0];
                theDialog.ShowDialog();
                if (theDialog.DialogResult == DialogResult.OK)
                {
                    if (theDialog.SelectedItem != selectionMenu.Items[field])
                    {
                        selectionMenu.Items[field] = theDialog.SelectedItem;
                        if (onSelectionChanged != null)
                        {
                            onSelectionChanged(theDialog.SelectedItem);
                        }
                    }
                    selectionMenu.Items[field] = theDialog.SelectedItem;
                }
            }
            selectionMenu.Refresh();
        }

        /// <summary>
        /// Builds a temporary channel at index 0 (Channel 1 on the panel) configured for ohms on
        /// the requested range. The 115 Ω and 460 Ω ranges are adjusted at 1 mA and then 1.414 mA,
        /// and 500 kΩ only at 10 µA.
        /// </summary>
        private void CalibrateResistance(PrtRange range)
        {
            Channel channel = new Channel(0);
            channel.IsEnabled = true;
            channel.ThermometerName = "Default 4-Wire PRT";
            channel.Units = Units.Ohms;
            channel.PrtRange = range;
			bool success = true;
            switch (range)
            {
                case PrtRange.Range115:
                    // The second sense current runs only if the first pass succeeded; a failure
                    // leaves the first pass's restored gain in place and skips the rest.
                    success = this.CalibrateResistance(channel, PrtRange.Range115, SenseCurrent.OneMilliAmp);
                    if (success)
                    {
                        success = this.CalibrateResistance(channel, PrtRange.Range115, SenseCurrent.OnePointFourOneFourMilliAmp);
                    }
                    break;
                
                case PrtRange.Range460:
                    success = this.CalibrateResistance(channel, PrtRange.Range460, SenseCurrent.OneMilliAmp);
                    if (success)
                    {
                        success = this.CalibrateResistance(channel, PrtRange.Range460, SenseCurrent.OnePointFourOneFourMilliAmp);
                    }
                    break;

                case PrtRange.Range500K:
                    success = this.CalibrateResistance(channel, PrtRange.Range500K, SenseCurrent.TenMicroAmp);
                    break;
            }
            // Each failing pass already showed its own error dialog, so only success is reported
            // here. The menu is shown in both cases.
            if (success)
            {
                WarningDialog.Show(tr("Calibration Complete"), tr("Calibration Complete"),
                    WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
            }
            this.ShowMenuPanel();
        }
        
        /// <summary>
        /// Measures the attached standard resistor for one sense current and stores gain = entered
        /// resistance ÷ mean reading for that range slot. Any failure puts back the gain that was
        /// in force before and returns false.
        /// </summary>
        private bool CalibrateResistance(Channel channel, PrtRange range, SenseCurrent current)
        {
			// Every current other than 1 mA counts as the high mode, so both 1.414 mA and 10 µA
			// use highMode = true when reading and writing gains.
			bool highMode = current != SenseCurrent.OneMilliAmp;
            channel.SenseCurrent = current;
            this.ShowProgressPanel();
            int resistanceIndex = 0;
            // Maps the range to the slot number given to the wrapper: 0 for 115 Ω, 1 for 460 Ω and
            // 5 for 500 kΩ.
            switch (range)
            {
                case PrtRange.Range115:
                    resistanceIndex = 0;
                    break;

                case PrtRange.Range460:
                    resistanceIndex = 1;
                    break;

                case PrtRange.Range500K:
                    resistanceIndex = 5;
                    break;
            }
            // The existing gain is read first so every failure path below can restore it.
            double adjustmentOld = Wrapper.GetCalibrationResistanceGain(resistanceIndex, highMode);
            // Setting the gain to 1 before sampling means the readings are uncorrected, so
            // standard ÷ mean below is a complete gain rather than a correction to the old one.
            // The resistor serial number is stored with each write.
            Wrapper.SetCalibrationResistanceGain(resistanceIndex, highMode, 1, this.resistanceMenu.Items[1]);
            DateTime startTime = DateTime.Now;
            this.progressBar.Value = 0;
            // Two 60-second passes share one bar for the two-current ranges, so its maximum is
            // 120; 500 kΩ has a single pass and uses 60.
            this.progressBar.Maximum = range == PrtRange.Range500K ? Seconds : 120;
            bool ignoreFirst = true;
            List<double> readings = new List<double>();
            while ((DateTime.Now - startTime).TotalSeconds <= Seconds)
            {
                // The 1.414 mA pass is offset by 60 so the bar keeps filling from where the 1 mA
                // pass ended. For example, 30 s into the second pass shows 90 of 120. The Math.Min
                // caps the value at 60 within a pass because the loop may run slightly past 60 s.
                this.progressBar.Value = (current == SenseCurrent.OnePointFourOneFourMilliAmp ? Seconds : 0) +
                    Math.Min((int)(DateTime.Now - startTime).TotalSeconds, Seconds);
                // The loop takes readings back to back for as long as 60 s allows and does not
                // pump messages, so the form handles no other input until the pass ends.
                ReadingResult readingResult = channel.GetReading(false, true);
                if (!readingResult.HasValue)
                {
                    WarningDialog.Show(tr("Unable to calibrate due to failed reading."), tr("Calibration Failed"),
                        WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                    Wrapper.SetCalibrationResistanceGain(resistanceIndex, highMode, adjustmentOld, this.resistanceMenu.Items[1]);
                    return false;
                }
                double reading = readingResult.Reading;

                // The first successful reading is dropped, and every later one is kept for the
                // statistics.
                if (!ignoreFirst)
                {
                    readings.Add(reading);
                }
                ignoreFirst = false;
            }
            // Parse failure leaves 0, but validation and the bounded entry dialog ensure the row
            // holds a number in range.
            double standardResistance = 0;
            try
            {
                standardResistance = double.Parse(this.resistanceMenu.Items[0]);
            }
            catch
            {
            }
            double readingAverage, readingPopulationStdDev;
            // Produces the mean and population standard deviation over all kept readings.
            Statistics.CalculateStatistics(readings, readings.Count, out readingAverage, out readingPopulationStdDev);
            double allowedStandardDeviation = 0;
            // Allowed spread in ohms per range: 0.0005 for 115 Ω, 0.001 for 460 Ω and 50 for 500
            // kΩ. A noisier run is rejected and the old gain is restored.
            switch (range)
            {
                case PrtRange.Range115:
                    allowedStandardDeviation = 0.0005;
                    break;

                case PrtRange.Range460:
                    allowedStandardDeviation = 0.001;
                    break;

                case PrtRange.Range500K:
                    allowedStandardDeviation = 50;
                    break;
            }
            if (readingPopulationStdDev > allowedStandardDeviation)
            {
				WarningDialog.Show(tr("The standard deviation of the readings is too high."), tr("Calibration Failed"),
					WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
				Wrapper.SetCalibrationResistanceGain(resistanceIndex, highMode, adjustmentOld, this.resistanceMenu.Items[1]);
				return false;
            }
            // Example: a 100.00000 Ω standard averaging 100.02 Ω gives gain 100 / 100.02 ≈
            // 0.99980, which scales later readings down to the standard's value.
            double newGain = standardResistance / readingAverage;
            Wrapper.SetCalibrationResistanceGain(resistanceIndex, highMode, newGain, this.resistanceMenu.Items[1]);
            return true;    
        }
        
        /// <summary>
        /// Calibrates the 4-20 mA input on a temporary channel at index 2, the channel 3 named in
        /// the panel caption. It stores gain = applied current ÷ mean reading, or restores the
        /// previous gain on any failure, then always returns to the menu.
        /// </summary>
        private void CalibrateCurrent()
        {
            Channel channel = new Channel(2);
            channel.IsEnabled = true;
            channel.ThermometerName = "Default 4-20mA";
            channel.Units = Units.mA;
            this.ShowProgressPanel();
            DateTime startTime = DateTime.Now;
            this.progressBar.Value = 0;
            this.progressBar.Maximum = Seconds;
            double adjustmentOld = Wrapper.GetCalibrationCurrentGain();
            // As for resistance, the gain is first reset to 1 so the readings are raw and the new
            // gain is absolute; the standard's serial number is passed with every write.
            Wrapper.SetCalibrationCurrentGain(1, this.currentMenu.Items[1]);
            bool ignoreFirst = true;
            List<double> readings = new List<double>();
            while ((DateTime.Now - startTime).TotalSeconds <= Seconds)
            {
                this.progressBar.Value = Math.Min((int)(DateTime.Now - startTime).TotalSeconds, Seconds);
				ReadingResult readingResult = channel.GetReading(false, false);
				if (readingResult.HasValue)
				{
					if (!ignoreFirst)
					{
                        readings.Add(readingResult.Reading);
                    }
					ignoreFirst = false;
				}
				else
				{
					WarningDialog.Show(tr("Unable to calibrate due to failed reading."), tr("Calibration Failed"),
						WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
					Wrapper.SetCalibrationCurrentGain(adjustmentOld, this.currentMenu.Items[1]);
					this.ShowMenuPanel();
					return;
                }
            }
            // At least two kept readings are required (the first is always dropped) before
            // statistics are meaningful; otherwise the old gain is restored.
            if (readings.Count < 2)
            {
                WarningDialog.Show(tr("Insufficient measurements for calibration."), tr("Calibration Failed"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationCurrentGain(adjustmentOld, this.currentMenu.Items[1]);
                this.ShowMenuPanel();
                return;
            }
            double standardCurrent = 0;
            try
            {
                standardCurrent = double.Parse(this.currentMenu.Items[0]);
            }
			catch
            {
            }
            double readingAverage, readingPopulationStdDev;
            Statistics.CalculateStatistics(readings, readings.Count, out readingAverage, out readingPopulationStdDev);
            // Readings in milliamps may spread by at most 0.002 in population standard deviation.
            if (readingPopulationStdDev > 0.002)
            {
                WarningDialog.Show(tr("The standard deviation of the readings is too high."), tr("Calibration Failed"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationCurrentGain(adjustmentOld, this.currentMenu.Items[1]);
                this.ShowMenuPanel();
                return;
            }
			// Example: 20.000000 mA applied and a mean of 20.010 mA gives gain 20 / 20.01 ≈
			// 0.99950.
			double newGain = standardCurrent / readingAverage;
            Wrapper.SetCalibrationCurrentGain(newGain, this.currentMenu.Items[1]);
            WarningDialog.Show(tr("Calibration Complete"), tr("Calibration Complete"),
                WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
            this.ShowMenuPanel();
        }

        /// <summary>
        /// Zeroes the voltage input of one channel with nothing connected. The offset is cleared,
        /// the open-input reading is sampled, and the negated mean is stored as that channel's
        /// offset. Every failure restores the previous offset.
        /// </summary>
        private void Calibrate0mV(int channelNumber)
        {
            // The number from the menu is mapped to the configured channel's index. An unknown
            // number falls back to index 0.
            Channel channel = Configuration.Instance.Channels.FirstOrDefault(c => c.ChannelNumber == channelNumber);
            int channelIndex = 0;
            if (channel != null)
            {
                channelIndex = channel.ChannelIndex;
            }
            Channel testChannel = new Channel(channelIndex);
            testChannel.IsEnabled = true;
            testChannel.ThermometerName = "Default Thermocouple";
            testChannel.Units = Units.mV;
            this.ShowProgressPanel();
            DateTime startTime = DateTime.Now;
            this.progressBar.Value = 0;
            this.progressBar.Maximum = Seconds;
            bool ignoreFirst = true;
            List<double> readings = new List<double>();
            // The offset is read and written by channel number, cast to a byte, and saved first so
            // failures can put it back.
            double adjustmentOld = Wrapper.GetCalibrationVoltageOffset((byte) testChannel.ChannelNumber);
            // Clearing the offset before sampling makes the mean the whole zero error, not the
            // residue left by the old offset.
            Wrapper.SetCalibrationVoltageOffset((byte) testChannel.ChannelNumber, 0);
            while ((DateTime.Now - startTime).TotalSeconds <= Seconds)
            {
                this.progressBar.Value = Math.Min((int)(DateTime.Now - startTime).TotalSeconds, Seconds);
                ReadingResult readingResult = testChannel.GetReading(false, false);
                if (readingResult.HasValue)
                {
                    if (!ignoreFirst)
                    {
                        readings.Add(readingResult.Reading);
                    }
                    ignoreFirst = false;
                }
                else
                {
                    WarningDialog.Show(tr("Unable to calibrate due to failed reading."), tr("Calibration Failed"),
                        WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                    Wrapper.SetCalibrationVoltageOffset((byte)testChannel.ChannelNumber, adjustmentOld);
                    this.ShowMenuPanel();
                    return;
                }
            }
            if (readings.Count < 2)
            {
                WarningDialog.Show(tr("Insufficient measurements for calibration."), tr("Calibration Failed"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationVoltageOffset((byte)testChannel.ChannelNumber, adjustmentOld);
                this.ShowMenuPanel();
                return;
            }
            double readingAverage, readingPopulationStdDev;
            Statistics.CalculateStatistics(readings, readings.Count, out readingAverage, out readingPopulationStdDev);
            // Readings in millivolts may spread by at most 0.0005 in population standard
            // deviation.
            if (readingPopulationStdDev > 0.0005)
            {
                WarningDialog.Show(tr("The standard deviation of the readings is too high."), tr("Calibration Failed"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationVoltageOffset((byte)testChannel.ChannelNumber, adjustmentOld);
                this.ShowMenuPanel();
                return;
            }
            // The negated mean cancels the measured error, and the 0.001 factor below scales
            // millivolts before storing. Example: a mean of 0.012 mV is stored as -0.000012.
            double readingAverageMilliVolt = -readingAverage;
            Wrapper.SetCalibrationVoltageOffset((byte)testChannel.ChannelNumber, readingAverageMilliVolt * 0.001);

            string resultMessage = tr("Calibration completed successfully.");
            // The reminder is added to the success message because the 115 mV gain calculation
            // reads this offset.
            string reminderMessage = tr("Please remember to run the 115mV calibration.");

            WarningDialog.Show(resultMessage + "\r\n" + reminderMessage, tr("Calibration Complete"),
                WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
            this.ShowMenuPanel();
        }

        /// <summary>
        /// Adjusts the voltage gain using a known applied voltage near 100 mV on channel 1 or 2.
        /// Unlike the other methods, the gain is not reset before sampling, so the old gain takes
        /// part in the new value. Failures restore the old gain along with the standard's serial
        /// number and additional info.
        /// </summary>
        private void Calibrate115mV(int channelIndex)
        {
            Channel channel = new Channel(channelIndex);
            channel.IsEnabled = true;
            channel.ThermometerName = "Default Thermocouple";
            channel.Units = Units.mV;
            this.ShowProgressPanel();
            DateTime startTime = DateTime.Now;
            this.progressBar.Value = 0;
            this.progressBar.Maximum = Seconds;
            bool ignoreFirst = true;
            List<double> readings = new List<double>();
            // The previous gain stays active while sampling; it is kept both for restoring and as
            // a factor in the new gain.
            double adjustmentOld = Wrapper.GetCalibrationVoltageGain(); 
            while ((DateTime.Now - startTime).TotalSeconds <= Seconds)
            {
                this.progressBar.Value = Math.Min((int)(DateTime.Now - startTime).TotalSeconds, Seconds);
                ReadingResult readingResult = channel.GetReading(false, true);
                if (readingResult.HasValue)
                {
                    if (!ignoreFirst)
                    {
                        readings.Add(readingResult.Reading);
                    }
                    ignoreFirst = false;
                }
                else
                {
                    WarningDialog.Show(tr("Unable to calibrate due to failed reading."), tr("Calibration Failed"),
                        WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                    Wrapper.SetCalibrationVoltageGain(adjustmentOld, this.voltage115mVStandardsMenu.Items[1], this.voltage115mVStandardsMenu.Items[2]);
                    this.ShowMenuPanel();
                    return;
                }
            }
            if (readings.Count < 2)
            {
                WarningDialog.Show(tr("Insufficient measurements for calibration."), tr("Calibration Failed"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationVoltageGain(adjustmentOld, this.voltage115mVStandardsMenu.Items[1], this.voltage115mVStandardsMenu.Items[2]);
                this.ShowMenuPanel();
                return;
            }
            double standardVoltage = 0;
            try
            {
                standardVoltage = double.Parse(this.voltage115mVStandardsMenu.Items[0]);
            }
            catch
            {
            }
            double readingAverage, readingPopulationStdDev;
            Statistics.CalculateStatistics(readings, readings.Count, out readingAverage, out readingPopulationStdDev);
            if (readingPopulationStdDev > 0.0005)
            {
                WarningDialog.Show(tr("The standard deviation of the readings is too high."), tr("Calibration Failed"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationVoltageGain(adjustmentOld, this.voltage115mVStandardsMenu.Items[1], this.voltage115mVStandardsMenu.Items[2]);
                this.ShowMenuPanel();
                return;
            }
            // The channel's stored zero offset, set by the 0 mV calibration, is subtracted from
            // both the standard and the mean.
            double zeroVoltageOffset = Wrapper.GetCalibrationVoltageOffset((byte)channel.ChannelNumber);
            // Example with offset 0 and old gain 1.0: 100 mV applied and a mean of 100.05 mV gives
            // (100 − 0) × 1.0 / (100.05 − 0) ≈ 0.99950.
            double newGain = (standardVoltage - zeroVoltageOffset) * adjustmentOld / (readingAverage - zeroVoltageOffset);
            Wrapper.SetCalibrationVoltageGain(newGain, this.voltage115mVStandardsMenu.Items[1], this.voltage115mVStandardsMenu.Items[2]);
            WarningDialog.Show(tr("Calibration completed successfully"), tr("Calibration Completed"),
                WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
            this.ShowMenuPanel();
        }

        /// <summary>
        /// Corrects the reference-junction sensor of a thermocouple channel. The old offset is
        /// saved and cleared, the thermocouple voltage is sampled, and the temperature implied at
        /// the known junction temperature is computed. The difference from the instrument's own
        /// junction reading becomes the new offset. Every failure restores the saved offset.
        /// </summary>
        private void CalibrateRjSensor(Channel channel)
        {
            Channel testChannel = new Channel(channel.ChannelIndex);
            testChannel.IsEnabled = true;
            testChannel.ThermometerName = "Default Thermocouple";
            testChannel.Units = Units.mV;
            // The offset is kept per channel number, and the type, serial number and additional
            // info from the second menu are written alongside every offset change.
            double rjcOffsetOld = Wrapper.GetCalibrationRjcOffset(channel.ChannelNumber);
            // Clearing the offset first keeps the old correction out of the instrument's junction
            // temperature read later.
            Wrapper.SetCalibrationRjcOffset(channel.ChannelNumber, 0, this.rjSelectionMenu2.Items[1], this.rjSelectionMenu2.Items[2],
				this.rjSelectionMenu2.Items[3]);
            this.ShowProgressPanel();
            DateTime startTime = DateTime.Now;
            this.progressBar.Value = 0;
            this.progressBar.Maximum = Seconds;
            bool ignoreFirst = true;
            List<double> readings = new List<double>();
            while ((DateTime.Now - startTime).TotalSeconds <= Seconds)
            {
                this.progressBar.Value = Math.Min((int)(DateTime.Now - startTime).TotalSeconds, Seconds);
                ReadingResult readingResult = testChannel.GetReading(false, false);
                if (readingResult.HasValue)
                {
                    if (!ignoreFirst)
                    {
                        readings.Add(readingResult.Reading);
                    }
                    ignoreFirst = false;
                }
                else
                {
                    WarningDialog.Show(tr("Unable to calibrate due to failed reading."), tr("Calibration Failed"),
                       WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                    Wrapper.SetCalibrationRjcOffset(channel.ChannelNumber, rjcOffsetOld, this.rjSelectionMenu2.Items[1],
                        this.rjSelectionMenu2.Items[2], this.rjSelectionMenu2.Items[3]);
                    this.ShowMenuPanel();
                    return;
                }
            }
            if (readings.Count < 2)
            {
                WarningDialog.Show(tr("Insufficient measurements for calibration."), tr("Calibration Failed"),
                   WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationRjcOffset(channel.ChannelNumber, rjcOffsetOld, this.rjSelectionMenu2.Items[1],
                    this.rjSelectionMenu2.Items[2], this.rjSelectionMenu2.Items[3]);
                this.ShowMenuPanel();
                return;
            }
            double readingAverage, readingPopulationStdDev;
            Statistics.CalculateStatistics(readings, readings.Count, out readingAverage, out readingPopulationStdDev);
            // The mean is negated and multiplied by 0.001 before conversion. Example: a mean of
            // 1.5 becomes -0.0015.
            readingAverage *= -1;
            readingAverage *= 0.001;
            double knownTemperature = 0;
            try
            {
                knownTemperature = double.Parse(rjSelectionMenu2.Items[0]);
            }
            catch
            {
            }

            // ValidateRJEntries required a conversion; this cast further needs it to be a
            // thermocouple conversion, and otherwise the method returns here.
            ThermocoupleConversion conversion = channel.Thermometer.Conversion as ThermocoupleConversion;
		    if (conversion == null) return;
            // The conversion object belongs to the configured channel, so its cold-junction
            // temperature stays set to the known temperature after this run.
            conversion.ColdJunctionTemperature = knownTemperature;
            double calculatedTemperature = conversion.ToTemperature(readingAverage);

            // The spread limit of 0.2 is checked only after the conversion, but before anything is
            // written to the instrument.
            if (readingPopulationStdDev > 0.2)
            {
                WarningDialog.Show(tr("The standard deviation of the readings is too high."), tr("Calibration Failed"),
                  WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationRjcOffset(channel.ChannelNumber, rjcOffsetOld, this.rjSelectionMenu2.Items[1],
                    this.rjSelectionMenu2.Items[2], this.rjSelectionMenu2.Items[3]);
                this.ShowMenuPanel();
                return;
            }
            var suppliedTemperature = 0.0;
            // Reads the instrument's own junction temperature for the channel. A false return is
            // treated as a communication failure, and the old offset is restored.
            var returnCode = Wrapper.GetRjTemperature(channel.ChannelNumber, ref suppliedTemperature);
            if (!returnCode)
            {
                WarningDialog.Show(tr("MillisKanner not responding.  Please check serial connection before trying again."), tr("Read Error"),
                    WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.MilliskannerFind();
                Wrapper.SetCalibrationRjcOffset(channel.ChannelNumber, rjcOffsetOld, this.rjSelectionMenu2.Items[1],
                    this.rjSelectionMenu2.Items[2], this.rjSelectionMenu2.Items[3]);
                this.ShowMenuPanel();
                return;
            }
            // Example: a calculated 23.4 °C against an instrument value of 23.1 °C gives an offset
            // of 0.3.
            double newOffset = calculatedTemperature - suppliedTemperature;
            returnCode = Wrapper.SetCalibrationRjcOffset(channel.ChannelNumber, newOffset, this.rjSelectionMenu2.Items[1],
                this.rjSelectionMenu2.Items[2], this.rjSelectionMenu2.Items[3]);
            // The wrapper rejects offsets it cannot apply. In that case the old offset is written
            // back and an out-of-range error is shown.
            if (returnCode)
            {
                WarningDialog.Show(tr("Calibration completed successfully"), tr("Calibration Completed"),
                    WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
            }
            else
            {
                WarningDialog.Show(tr("The calculated reference temperature offset was out of range and could not be applied"),
                    tr("Calibration Failed"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                Wrapper.SetCalibrationRjcOffset(channel.ChannelNumber, rjcOffsetOld, this.rjSelectionMenu2.Items[1],
                    this.rjSelectionMenu2.Items[2], this.rjSelectionMenu2.Items[3]);
            }
            this.ShowMenuPanel();
        }

        /// <summary>
        /// Sends the four header fields to the instrument in menu order: name, company, location
        /// and room temperature. OnKeyDown calls this only after ValidateHeader has passed.
        /// </summary>
        private void SetCalibrationHeader()
        {
			Wrapper.SetCalibrationIdentification(this.informationMenu.Items[0], this.informationMenu.Items[1], this.informationMenu.Items[2], 
					this.informationMenu.Items[3]);
        }

        /// <summary>
        /// Copies the instrument's calibration file to a Calibration folder under a directory named
        /// by the instrument serial number. It requires a USB drive and an existing source file,
        /// and it asks before replacing an earlier export.
        /// </summary>
        private void ExportCalibrationFile()
        {
            if (!DeviceDetails.IsUSBPresent)
            {
                WarningDialog.Show(tr("No USB flash drive found"), tr("Export Failed"), WarningDialogButtons.OK,
                    WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                return;
            }
            if (!File.Exists(DeviceDetails.CalibrationFilePath))
            {
                WarningDialog.Show(tr("Could not find calibration file"), tr("Export Failed"), WarningDialogButtons.OK,
                    WarningDialogIcon.Error, Localisation.Instance.strings);
                return;
            }
            // The folder path includes the serial number, so exports from different instruments go
            // to separate folders.
            string exportDirectoryName = String.Format("\\Hard Disk\\MilliK\\{0}\\Calibration", SerialInterface.Instance.SerialNumber);
            try
            {
                if (!Directory.Exists(exportDirectoryName))
                {
                    Directory.CreateDirectory(exportDirectoryName);
                }
            }
            catch
            {
                WarningDialog.Show(tr("Could not create directory for export"), tr("Export Failed"), WarningDialogButtons.OK,
                    WarningDialogIcon.Error, Localisation.Instance.strings);
                return;
            }
            // The directory path is reused as the full target file path from here on.
            exportDirectoryName += "\\CalibrationFile.txt";
            bool copyOk = false;
            // An existing export is replaced only if the user answers Yes; otherwise the method
            // ends without copying.
            if (File.Exists(exportDirectoryName))
            {
                if (WarningDialog.Show(tr("Export file already present on drive, proceeding will overwrite the existing file.") + "\r\n" +
                    tr("Continue?"), tr("Warning"),
                    WarningDialogButtons.YesNo, WarningDialogIcon.Warning, Localisation.Instance.strings) == DialogResult.Yes)
                {
                    copyOk = true;
                }
            }       
            else
            {
                copyOk = true;
            }
            if (copyOk)
            {
                try
                {
                    // Overwrite is allowed because the user has either confirmed replacement or no
                    // file existed; any copy error is reported by the dialog below.
                    File.Copy(DeviceDetails.CalibrationFilePath, exportDirectoryName, true);
                    WarningDialog.Show(tr("Calibration file was exported successfully"), tr("Export Complete"),
                        WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
                 }
                catch
                {
                    WarningDialog.Show(tr("An error occurred while exporting the calibration file"), tr("Export Failed"),
                        WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                }
            }
        }

        /// <summary>
        /// Looks up the display text for a key in the current localisation; every caption and
        /// message on this form goes through it.
        /// </summary>
        private static string tr(string key)
        {
            return Localisation.Instance[key];
        }
    }
}
