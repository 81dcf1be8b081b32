/*
 * Lets a user who passes the password prompt create, edit or remove the setpoint temperature
 * profiles held in the shared Configuration singleton. One form holds both a menu panel and a
 * details panel, and the mode field records which one is active and decides what F1 to F4 do. The
 * four on-screen buttons carry those keys in their Tag, so a click takes the same path as a key
 * press. Create and edit load the profile into two selection menus with BeginEdit and let each
 * cell be changed through a dialog. ValidateProfile and EndEdit then copy the cells back before
 * SaveConfiguration is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;
using Garribex.MilliK.Dialogs;

namespace Garribex.MilliK.Forms
{
    public partial class SetpointTemperaturesForm: Form
    {
        #region Fields

        /// <summary>
        /// This custom format has a single section, so 15 is shown as "+15"; EditInteger limits
        /// minutes to 1–240, and int.Parse accepts the leading plus when EndEdit reads the text
        /// back.
        /// </summary>
        private const string MINUTESFORMAT = "+###0";

        /// <summary>
        /// Formats a temperature as a whole number with at least one digit, so 0 is shown as "0"
        /// and a double such as 21.6 is rounded to "22".
        /// </summary>
        private const string TEMPERATUREFORMAT = "###0";

        /// <summary>
        /// The shared configuration whose SetpointTemperatureProfiles dictionary is keyed by
        /// profile name.
        /// </summary>
        private Configuration configuration = Configuration.Instance;

        /// <summary>
        /// Starts as Menu, the first enum member, until OnLoad calls ShowMenuPanel.
        /// </summary>
        private Mode mode;

        /// <summary>
        /// Indexed by the SetpointTemperatureStart value: index 0 is the localised "On Save" text
        /// and index 1 is "Immediately". It uses trStatic because a field initializer cannot call
        /// an instance method.
        /// </summary>
        private string[] startString = new string[] { trStatic("On Save"), trStatic("Immediately") };

        /// <summary>
        /// The profile being worked on; for edit and remove it is the object taken from the
        /// configuration dictionary, so EndEdit changes the stored profile directly.
        /// </summary>
        private SetpointTemperatureProfile profile;

        #endregion

        #region Constructors

        public SetpointTemperaturesForm()
        {
            InitializeComponent();

            label3.Text = tr("Temperature / °C");
            label2.Text = tr("Time / Minutes");
            button4.Text = tr("OK");
            button1.Text = tr("Cancel");
            selectionMenu1.Labels[0] = tr("Name:");
            commandMenu.Items[0] = tr("Create New Profile");
            commandMenu.Items[1] = tr("Edit Existing Profile");
            commandMenu.Items[2] = tr("Remove Profile");
            label1.Text = tr("Please Select");

            // Each tag is the function key that OnButtonClick replays through OnKeyDown, so
            // button1 to button4 act like F1 to F4.
            button1.Tag = Keys.F1;
            button2.Tag = Keys.F2;
            button3.Tag = Keys.F3;
            button4.Tag = Keys.F4;
        }

        #endregion

        #region Overridden members

        /// <summary>
        /// The password prompt runs before any panel is shown, and a refused or cancelled prompt
        /// closes the form straight away.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (PasswordDialog.PromptForUserPassword() == DialogResult.OK)
            {
                ShowMenuPanel();
            }
            else
            {
                Close();
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Designer code sets KeyPreview, so these keys reach the form even while a menu control
        /// has focus. Keys with no case in the current mode are ignored; in Menu mode only F1 does
        /// anything, and it closes the form.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (mode)
            {
                case Mode.Menu:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            Close();
                            break;
                    }
                    break;
                case Mode.Create:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            ShowMenuPanel();
                            break;
                        case Keys.F2:
                            // False clears the selected row's cells in place instead of moving the
                            // later rows up.
                            ClearLine(false);
                            break;
                        case Keys.F3:
                            ClearAll();
                            break;
                        case Keys.F4:
                            {
                                if (ValidateProfile() == true)
                                {
                                    // The duplicate check reads the name from selectionMenu1
                                    // before EndEdit copies it into the profile, and break leaves
                                    // the form in Create mode so the name can be changed.
                                    if (configuration.SetpointTemperatureProfiles.ContainsKey(selectionMenu1.Items[0]))
                                    {
                                        WarningDialog.Show(tr("A profile with this name already exists"), tr("Could not save"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                                        break;
                                    }
                                    // EndEdit must run before Add so that profile.Name, which
                                    // becomes the dictionary key, holds the name that was typed
                                    // in.
                                    EndEdit();
                                    configuration.SetpointTemperatureProfiles.Add(profile.Name, profile);
                                    configuration.SaveConfiguration();
                                    ShowMenuPanel();
                                }
                            }
                            break;
                    }
                    break;
                case Mode.Edit:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            ShowMenuPanel();
                            break;
                        case Keys.F2:
                            ClearLine(false);
                            break;
                        case Keys.F3:
                            ClearAll();
                            break;
                        case Keys.F4:
                            {
                                if (ValidateProfile() == true)
                                {
                                    // The profile is the instance already in the dictionary, so no
                                    // Add is needed and saving the configuration stores the
                                    // change.
                                    EndEdit();
                                    configuration.SaveConfiguration();
                                    ShowMenuPanel();
                                }
                            }
                            break;
                    }
                    break;
                case Mode.Remove:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            {
                                ShowMenuPanel();
                            }
                            break;
                        case Keys.F4:
                            {
                                if (WarningDialog.Show(tr("Are you sure you want to remove this profile ?"), tr("Warning"), WarningDialogButtons.YesNo, WarningDialogIcon.Exclamation, Localisation.Instance.strings) == DialogResult.Yes)
                                {
                                    // The dictionary is keyed by name, so the key is found by
                                    // looking for the entry whose value == the selected profile.
                                    configuration.SetpointTemperatureProfiles.Remove(configuration.SetpointTemperatureProfiles.First(o => o.Value == profile).Key);
                                    configuration.SaveConfiguration();
                                    ShowMenuPanel();
                                }
                                break;
                            }
                    }
                    break;
            }
        }

        /// <summary>
        /// The cast of Tag to Keys needs the tags set in the constructor; every button has one.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;

            OnKeyDown(this, new KeyEventArgs((Keys)ctrl.Tag));
        }

        private void OnExecuteCommand(object sender, CommandEventArgs e)
        {
            // The indexes follow the order of the three commandMenu items: create, edit, remove.
            switch (e.Index)
            {
                case 0:
                    ShowCreatePanel();
                    break;
                case 1:
                    ShowEditPanel();
                    break;
                case 2:
                    ShowRemovePanel();
                    break;
            }
        }

        private void OnEditSelection(object sender, SelectionEditEventArgs e)
        {
            // In Remove mode the details are only shown, so edit requests are ignored.
            if (mode == Mode.Remove) return;

            if (sender == selectionMenu1)
            {
                EditText(selectionMenu1, e.Index, 30, tr("Please enter Name"));
            }

            if (sender == selectionMenu2)
            {
                // Side 0 is the label column, which holds times, and side 1 is the item column,
                // which holds temperatures.
                switch (e.Side)
                {
                    case 0:
                        // Row 0 has no editable time, because EndEdit always gives the first point
                        // time 0; its label instead switches the start option.
                        if (e.Index == 0)
                        {
                            // "On Save" becomes "Immediately", and any other text, including
                            // "Immediately", becomes "On Save".
                            selectionMenu2.Labels[0] = selectionMenu2.Labels[0] == startString[0] ? startString[1] : startString[0];
                            selectionMenu2.Refresh();
                        }
                        else EditInteger(selectionMenu2, e.Index, e.Side, tr("Please enter Time / Minutes"), MINUTESFORMAT);
                        break;
                    case 1:
                        EditInteger(selectionMenu2, e.Index, e.Side, tr("Please enter Temperature / °C"), TEMPERATUREFORMAT);
                        break;
                }
            }
        }

        #endregion

        #region Overridden members

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only F1 (Close) has a caption here, so buttons 2 to 4 are blank and lose their focus
        /// highlight through SetButtonText.
        /// </summary>
        private void ShowMenuPanel()
        {
            mode = Mode.Menu;

            SetButtonText(tr("Close"), "", "", "");

            menuPanel.Visible = true;
            menuPanel.Dock = DockStyle.Fill;
            menuPanel.BringToFront();
            commandMenu.SelectedIndex = 0;
            commandMenu.Focus();

            detailsPanel.Visible = false;
        }

        /// <summary>
        /// Starts a new, unsaved profile; it is added to the configuration only when F4 passes
        /// validation.
        /// </summary>
        private void ShowCreatePanel()
        {
            mode = Mode.Create;

            SetButtonText(tr("Cancel"), tr("Clear Line"), tr("Clear All"), tr("OK"));

            detailsPanel.Visible = true;
            detailsPanel.Dock = DockStyle.Fill;
            detailsPanel.BringToFront();
            selectionMenu1.SelectedIndex = 0;
            selectionMenu1.Focus();
            selectionMenu2.SelectedSide = 0;

            profile = new SetpointTemperatureProfile();
            // The placeholder key begins with "<", which ValidateProfile rejects as a name and
            // EditText opens as empty, as long as the localised text keeps that leading character.
            profile.Name = tr("<name>");

            BeginEdit();

            menuPanel.Visible = false;
        }

        private void ShowEditPanel()
        {
            // An empty dictionary shows a notice and leaves the form in Menu mode.
            if (configuration.SetpointTemperatureProfiles.Count == 0)
            {
                WarningDialog.Show(tr("There are no profiles available to edit"), tr("Could Not Continue"), WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
                return;
            }

            // Resetting profile first means a cancelled selection dialog leaves it null, so the
            // previous profile is not reopened.
            profile = null;

            using (ListSelectionDialog dialog = new ListSelectionDialog())
            {
                dialog.Caption = tr("Please select a profile to edit");
                dialog.Items = (from o in configuration.SetpointTemperatureProfiles select o.Key).ToArray();
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    profile = configuration.SetpointTemperatureProfiles[dialog.SelectedItem];
                }
            }

            // With no selection, mode and panels stay as they were.
            if (profile != null)
            {
                mode = Mode.Edit;

                SetButtonText(tr("Cancel"), tr("Clear Line"), tr("Clear All"), tr("OK"));

                detailsPanel.Visible = true;
                detailsPanel.Dock = DockStyle.Fill;
                detailsPanel.BringToFront();
                selectionMenu2.Focus();
                selectionMenu2.SelectedIndex = 0;
                selectionMenu2.SelectedSide = 0;

                menuPanel.Visible = false;

                BeginEdit();
            }
        }

        /// <summary>
        /// Follows the same selection steps as ShowEditPanel, but the details are shown only for
        /// confirmation.
        /// </summary>
        private void ShowRemovePanel()
        {
            if (configuration.SetpointTemperatureProfiles.Count == 0)
            {
                WarningDialog.Show(tr("There are no profiles available to remove"), tr("Could Not Continue"), WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
                return;
            }

            profile = null;

            using (ListSelectionDialog dialog = new ListSelectionDialog())
            {
                dialog.Caption = tr("Please select a profile to remove");
                dialog.Items = (from o in configuration.SetpointTemperatureProfiles select o.Key).ToArray();
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    profile = configuration.SetpointTemperatureProfiles[dialog.SelectedItem];
                }
            }

            if (profile != null)
            {
                mode = Mode.Remove;

                SetButtonText(tr("Cancel"), "", "", tr("Remove"));

                menuPanel.Visible = false;
                detailsPanel.Visible = true;
                detailsPanel.Dock = DockStyle.Fill;
                detailsPanel.BringToFront();
                // Clearing both selections leaves no row highlighted, and OnEditSelection refuses
                // edits in this mode.
                selectionMenu1.SelectedIndex = -1;
                selectionMenu2.SelectedIndex = -1;

                menuPanel.Visible = false;

                BeginEdit();
            }
        }

        /// <summary>
        /// Fills the nine designer rows from the profile and blanks the rest; a profile of 3 points
        /// fills rows 0–2 and clears rows 3–8. Row 0's time label is then replaced by the start
        /// option text.
        /// </summary>
        private void BeginEdit()
        {
            selectionMenu1.Items[0] = profile.Name;

            for (int i = 0; i < profile.Count; ++i)
            {
                selectionMenu2.Labels[i] = profile[i].Minutes.ToString(MINUTESFORMAT);
                selectionMenu2.Items[i] = profile[i].Temperature.ToString(TEMPERATUREFORMAT);
            }

            for (int i = profile.Count; i < 9; ++i)
            {
                selectionMenu2.Labels[i] = "";
                selectionMenu2.Items[i] = "";
            }

            // The start value is cast to int and used as the index into startString, so it must be
            // 0 or 1.
            selectionMenu2.Labels[0] = startString[(int)profile.Start];
        }

        /// <summary>
        /// Requires a name, and for each row either both a time and a temperature or neither. Row
        /// 0's label always holds the start text, so row 0 always needs a temperature. Only the
        /// first bad row is reported.
        /// </summary>
        private bool ValidateProfile()
        {
            if (selectionMenu1.Items[0].StartsWith("<") || selectionMenu1.Items[0].Trim() == "")
            {
                WarningDialog.Show(tr("The profile must have a name"), tr("Could not save"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                return false;
            }

            bool validate = true;

            for (int i = 0; i < selectionMenu2.Labels.Count; ++i)
            {
                if (selectionMenu2.Labels[i].Trim() != "" && selectionMenu2.Items[i].Trim() == "")
                {
                    WarningDialog.Show(tr("Each time entry must have a corresponding temperature entry"), tr("Could not save"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                    validate = false;
                    break;
                }

                if (selectionMenu2.Labels[i].Trim() == "" && selectionMenu2.Items[i] != "")
                {
                    WarningDialog.Show(tr("Each temperature entry must have a corresponding time entry"), tr("Could not save"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                    validate = false;
                    break;
                }
            }

            return validate;
        }

        /// <summary>
        /// Rebuilds the profile's points from the grid in row order; the rows are not sorted. With
        /// row 0 at 20 and row 2 at "+30" and 80, the profile becomes (0, 20) and (30, 80).
        /// </summary>
        private void EndEdit()
        {
            profile.Name = selectionMenu1.Items[0];
            // A label equal to the "On Save" text maps to start 0, and anything else maps to 1.
            profile.Start = (SetpointTemperatureStart)(selectionMenu2.Labels[0] == startString[0] ? 0 : 1);
            profile.Clear();

            int time = 0;
            // Row 0 always becomes the point at time 0, so ValidateProfile must have made sure
            // Items[0] holds a number.
            double temperature = double.Parse(selectionMenu2.Items[0]);
            profile.Add(new SetpointTemperatureItem(time, temperature));

            for (int i = 1; i < selectionMenu2.Labels.Count; ++i)
            {
                // Rows with a blank time are skipped, so gaps between filled rows leave no gaps in
                // the profile.
                if (selectionMenu2.Labels[i].Trim() == "") continue;

                time = int.Parse(selectionMenu2.Labels[i]);
                temperature = double.Parse(selectionMenu2.Items[i]);
                profile.Add(new SetpointTemperatureItem(time, temperature));
            }
        }

        private void ClearLine(bool rollup)
        {
            int selectedIndex = selectionMenu2.SelectedIndex;

            if (selectedIndex == -1)
            {
                WarningDialog.Show(tr("No line has been selected to clear"), tr("Could not clear line"), WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
                return;
            }

            // With rollup, clearing row 2 copies rows 3–8 up into rows 2–7 and blanks row 8. Row
            // 0's label is never overwritten, because it holds the start option.
            if (rollup == true)
            {
                for (int i = selectedIndex; i < selectionMenu2.Labels.Count - 1; ++i)
                {
                    if (i > 0)
                    {
                        selectionMenu2.Labels[i] = selectionMenu2.Labels[i + 1];
                    }

                    selectionMenu2.Items[i] = selectionMenu2.Items[i + 1];
                }

                selectionMenu2.Labels[selectionMenu2.Labels.Count - 1] = "";
                selectionMenu2.Items[selectionMenu2.Labels.Count - 1] = "";
            }
            else
            {
                // Row 0's label is the start option, so only its temperature is cleared.
                if (selectedIndex > 0)
                {
                    selectionMenu2.Labels[selectedIndex] = "";
                }

                selectionMenu2.Items[selectedIndex] = "";
            }

            selectionMenu2.Refresh();
        }

        /// <summary>
        /// Blanks every time and temperature but keeps row 0's start option and the profile name.
        /// </summary>
        private void ClearAll()
        {
            for (int i = 0; i < selectionMenu2.Labels.Count; ++i)
            {
                if (i > 0)
                {
                    selectionMenu2.Labels[i] = "";
                }

                selectionMenu2.Items[i] = "";
            }

            selectionMenu2.Refresh();
        }

        /// <summary>
        /// A null item opens as empty, and a placeholder starting with "&lt;" also opens empty so
        /// it does not have to be deleted. Cancelling leaves the item unchanged.
        /// </summary>
        private void EditText(SelectionMenu selectionMenu, int field, int maxSize, string caption)
        {
            string original = selectionMenu.Items[field];

            if (original == null)
            {
                original = "";
            }

            using (TextEntryDialog entryDialog = new TextEntryDialog())
            {
                entryDialog.Caption = caption;
                entryDialog.Text = original.StartsWith("<") ? "" : original;
                entryDialog.MaxSize = maxSize;
                entryDialog.ShowDialog();
                if (entryDialog.DialogResult == DialogResult.OK)
                {
                    selectionMenu.Items[field] = entryDialog.Text;
                }
            }
        }

        private void EditInteger(SelectionMenu selectionMenu, int field, int side, string caption, string format)
        {
            int original = 0;

            // A blank or non-numeric cell starts the dialog at 0; "+15" parses to 15.
            try
            {
                original = int.Parse(side == 0 ? selectionMenu.Labels[field] : selectionMenu.Items[field]);
            }
            catch { }

            using (NumberEntryDialog entryDialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Integer))
            {
                entryDialog.Caption = caption;
                entryDialog.Value = original;
                // Times are limited to 1–240 minutes and temperatures to -200–1350 °C.
                entryDialog.Minimum = side == 0 ? 1 : -200;
                entryDialog.Maximum = side == 0 ? 240 : 1350;
                entryDialog.ShowDialog();
                if (entryDialog.DialogResult == DialogResult.OK)
                {
                    if (side == 0)
                    {
                        selectionMenu.Labels[field] = ((int)entryDialog.Value).ToString(format);
                    }
                    else
                    {
                        selectionMenu.Items[field] = ((int)entryDialog.Value).ToString(format);
                    }
                }
            }
        }

        /// <summary>
        /// Invalidate makes each button repaint its new caption. Buttons left blank get
        /// ReverseOnFocus turned off, so they show no focus highlight.
        /// </summary>
        private void SetButtonText(string button1Text, string button2Text, string button3Text, string button4Text)
        {
            button1.Text = button1Text;
            button1.Invalidate();
            button2.Text = button2Text;
            button2.Invalidate();
            button3.Text = button3Text;
            button3.Invalidate();
            button4.Text = button4Text;
            button4.Invalidate();
            button1.ReverseOnFocus = button1.Text != "";
            button2.ReverseOnFocus = button2.Text != "";
            button3.ReverseOnFocus = button3.Text != "";
            button4.ReverseOnFocus = button4.Text != "";
        }

        /// <summary>
        /// Looks up the localised text for a key through the Localisation singleton; trStatic does
        /// the same lookup from a static context.
        /// </summary>
        private string tr(string key)
        {
            return Localisation.Instance[key];
        }

        private static string trStatic(string key)
        {
            return Localisation.Instance[key];
        }

        #endregion

        #region Types

        /// <summary>
        /// Decides which panel is shown and what each function key does in OnKeyDown.
        /// </summary>
        private enum Mode
        {
            Menu,
            Create,
            Edit,
            Remove
        }

        #endregion

    }
}
