/*
 * Lets the user edit a thermocouple conversion's deviation settings on three panels that fill the
 * same area: a header that chooses between coefficient and data-pair deviation, a panel for three
 * polynomial coefficients, and a panel for temperature/voltage pairs. BeginEdit loads the
 * conversion's values into the menus and a working list when the form loads. Edits change only
 * those copies, and EndEdit writes them back only when OK is pressed on the header. Function keys
 * and the four bottom buttons share one handler whose behaviour depends on the current mode. Each
 * sub-panel takes a snapshot on entry so that Cancel can restore it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Garribex.MilliKControls;
using Garribex.MilliK.Conversion;

namespace Garribex.MilliK.Forms
{
    public partial class ThermocoupleForm : Form
    {
        /// <summary>
        /// Records which panel is showing, so OnKeyDown knows which key map to apply.
        /// </summary>
        private enum Mode
        {
            Header,
            Coeefficients,
            DataPairs
        }

        /// <summary>
        /// Scientific notation with nine decimals; the exponent gets a sign only when negative,
        /// e.g. 0.0015 becomes "1.500000000E-03" and 12345 becomes "1.234500000E04".
        /// </summary>
        private const string COEFFICIENTFORMAT = "0.000000000E-00";
        /// <summary>
        /// Fixed three decimals with no grouping, e.g. 12.3456 becomes "12.346" and -200 becomes
        /// "-200.000".
        /// </summary>
        private const string TEMPERATUREFORMAT = "####0.000";
        private const string VOLTAGEFORMAT = "####0.00";

        /// <summary>
        /// The index matches the integer value of DeviationType: 0 is Coefficients and 1 is Data
        /// Pairs, as BeginEdit and EndEdit both assume.
        /// </summary>
        private string[] headerItems = new string[] { "Coefficients", "Data Pairs" };
        /// <summary>
        /// Coefficient texts saved when the coefficients panel opens, so F1 can put them back.
        /// </summary>
        private string[] coefficientsCopy = new string[3];
        private string[] temperaturesCopy;
        private string[] voltagesCopy;
        /// <summary>
        /// Working list of pairs. Its order and count always match the rows of selectionMenu3,
        /// because the row index is used directly as an index into this list.
        /// </summary>
        private List<DeviationEntry> deviationEntriesCopy = new List<DeviationEntry>();
        /// <summary>
        /// Deep copy taken when the data-pairs panel opens. It must hold separate objects, because
        /// OnEditExistingSelection changes entries in place.
        /// </summary>
        private List<DeviationEntry> deviationEntriesSnapshot = new List<DeviationEntry>();
        private Mode mode;
        private ThermocoupleConversion conversion;

        public ThermocoupleForm()
        {
            InitializeComponent();
            coefficientsCaptionLabel.Text = tr("Thermocouple Deviation / Calibration Function:");
            button4.Text = tr("OK");
            button1.Text = tr("Cancel");
            headerLabel4.Text = tr("Deviation / Calibration function:");
            headerLabel1.Text = tr("Reference function:");
            headerCaption.Text = tr("Type T Thermocouple");
            selectionMenu2.Items[0] = tr("<new>");
            selectionMenu2.Labels[0] = tr("<new>");
            label4.Text = tr("E-Eref/µV");
            label3.Text = tr("Temperature/°C");
        }

        /// <summary>
        /// Only this constructor sets conversion and the button tags. OnLoad and OnButtonClick both
        /// depend on them.
        /// </summary>
        public ThermocoupleForm(ThermocoupleConversion conversion)
            : this()
        {
            // Each tag is the function key the button stands for, so a click and a key press take
            // the same path.
            button1.Tag = Keys.F1;
            button2.Tag = Keys.F2;
            button3.Tag = Keys.F3;
            button4.Tag = Keys.F4;
            this.conversion = conversion;
            headerCaption.Text = string.Format(tr("Type {0} themocouple"), conversion.ThermocoupleType.ToString());
            // The standard label is hidden for types T and PtPd.
            headerLabel2.Visible = conversion.ThermocoupleType != ThermocoupleType.T && conversion.ThermocoupleType != ThermocoupleType.PtPd;
            // Shows the conversion's limits, e.g. a minimum of -200 and a maximum of 400 give
            // "-200°C < T < 400°C".
            headerLabel3.Text = string.Format("{0}°C < T < {1}°C", conversion.MinimumTemperature, conversion.MaximumTemperature);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowHeaderPanel();
            // Runs after the header is shown and fills every menu from the conversion before the
            // user can interact.
            BeginEdit();
        }

        /// <summary>
        /// Reached for both real key presses and button clicks. KeyPreview is set, so the form sees
        /// keys before the focused control does. F3 is not handled in any mode.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (mode)
            {
                case Mode.Header:
                    switch (e.KeyCode)
                    {
                        // Closes without calling EndEdit, so the conversion is left unchanged.
                        case Keys.F1:
                            DialogResult = DialogResult.Cancel;
                            Close();
                            break;
                        case Keys.F4:
                            // Writes the copies back into the conversion before the dialog result
                            // is set.
                            EndEdit();
                            DialogResult = DialogResult.OK;
                            Close();
                            break;
                    }
                    break;
                case Mode.Coeefficients:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            // Puts back the texts saved by ShowCoefficientsPanel, undoing edits
                            // made since the panel was opened.
                            selectionMenu1.Items[0] = coefficientsCopy[0];
                            selectionMenu1.Items[1] = coefficientsCopy[1];
                            selectionMenu1.Items[2] = coefficientsCopy[2];
                            ShowHeaderPanel();
                            break;
                        case Keys.F4:
                            // Keeps the edited values; they reach the conversion only when OK is
                            // pressed on the header.
                            ShowHeaderPanel();
                            break;
                    }
                    break;
                case Mode.DataPairs:
                    switch (e.KeyCode)
                    {
                        case Keys.F1:
                            // This restores the snapshots taken in ShowDataPairsPanel.
                            deviationEntriesCopy = deviationEntriesSnapshot;
                            selectionMenu3.Labels = new List<string>(temperaturesCopy);
                            selectionMenu3.Items = new List<string>(voltagesCopy);
                            ShowHeaderPanel();
                            break;
                        case Keys.F2:
                            DeleteDeviation();
                            break;
                        case Keys.F4:
                            ShowHeaderPanel();
                            break;
                    }
                    break;
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            Control control = sender as Control;
            OnKeyDown(this, new KeyEventArgs((Keys)control.Tag));
        }

        /// <summary>
        /// Flips the single header item between the two headerItems entries on each change,
        /// whatever direction was requested.
        /// </summary>
        private void OnChangeSelectionMenu(object sender, SelectionChangeEventArgs e)
        {
            selectionMenu.Items[0] = selectionMenu.Items[0] == headerItems[0] ? headerItems[1] : headerItems[0];
            selectionMenu.UpdateItem(0);
        }

        private void OnEditSelectionMenu(object sender, SelectionEditEventArgs e)
        {
            // The cases compare against literal strings that equal headerItems, so those values
            // must stay the same.
            switch (selectionMenu.Items[0])
            {
                case "Coefficients":
                    ShowCoefficientsPanel();
                    break;
                case "Data Pairs":
                    ShowDataPairsPanel();
                    break;
            }
        }

        private void OnEditCoefficientsSelection(object sender, SelectionEditEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    EditDouble(selectionMenu1, e.Index, 1, tr("Please enter a"), COEFFICIENTFORMAT);
                    break;
                case 1:
                    EditDouble(selectionMenu1, e.Index, 1, tr("Please enter b"), COEFFICIENTFORMAT);
                    break;
                case 2:
                    EditDouble(selectionMenu1, e.Index, 1, tr("Please enter c"), COEFFICIENTFORMAT);
                    break;
            }
        }

        /// <summary>
        /// After editing one side of the "&lt;new&gt;" row, both sides are parsed. "&lt;new&gt;"
        /// fails to parse and counts as 0, so a pair is added only once both sides hold non-zero
        /// numbers. For example, a pair of 100°C and 0µV is never added here.
        /// </summary>
        private void OnEditNewSelection(object sender, SelectionEditEventArgs e)
        {
            switch (e.Side)
            {
                case 0:
                    EditDouble(selectionMenu2, 0, 0, tr("Please enter a new temperature"), TEMPERATUREFORMAT);
                    break;
                case 1:
                    EditDouble(selectionMenu2, 0, 1, tr("Please enter a new voltage"), VOLTAGEFORMAT);
                    break;
            }

            double temperature = 0;
            try { temperature = double.Parse(selectionMenu2.Labels[0]); }
            catch { }
            double voltage = 0;
            try { voltage = double.Parse(selectionMenu2.Items[0]); }
            catch { }
            if (temperature != 0 && voltage != 0)
            {
                // A duplicate must match both values exactly. On a duplicate the warning is shown
                // and the typed values stay in the new row.
                if (deviationEntriesCopy.Find(o => o.Temperature == temperature && o.Voltage == voltage) != null)
                {
                    WarningDialog.Show(tr("An entry with the same values already exists"), tr("Could not add new deviation"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                    return;
                }

                deviationEntriesCopy.Add(new DeviationEntry(temperature, voltage));
                SortAndBind();

                // Resets the entry row so the next pair starts at the temperature side.
                selectionMenu2.SelectedSide = 0;
                selectionMenu2.Labels[0] = tr("<new>");
                selectionMenu2.Items[0] = tr("<new>");
                selectionMenu2.Refresh();
            }
        }

        private void OnEditExistingSelection(object sender, SelectionEditEventArgs e)
        {
            DeviationEntry existing = deviationEntriesCopy[e.Index];
            // The fixed 0°C/0µV pair is refused before any dialog opens.
            if (existing.Temperature == 0 && existing.Voltage == 0)
            {
                WarningDialog.Show(tr("The thermocouple EMF is always 0µV at 0°C"), tr("This data pair can not be edited"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
                return;
            }
            switch (e.Side)
            {
                case 0:
                    EditDouble(selectionMenu3, e.Index, 0, tr("Please enter the temperature"), TEMPERATUREFORMAT);
                    break;
                case 1:
                    EditDouble(selectionMenu3, e.Index, 1, tr("Please enter the voltage"), VOLTAGEFORMAT);
                    break;
            }

            // The values are parsed back from the menu text, so a cancelled dialog yields the
            // unchanged values and text that fails to parse becomes 0.
            double temperature = 0;
            try { temperature = double.Parse(selectionMenu3.Labels[e.Index]); }
            catch { }
            double voltage = 0;
            try { voltage = double.Parse(selectionMenu3.Items[e.Index]); }
            catch { }

            // The entry is changed in place. Only a new temperature can change the sort order, so
            // only then are the rows re-sorted and rebound.
            existing.Voltage = voltage;
            if (existing.Temperature != temperature)
            {
                existing.Temperature = temperature;
                SortAndBind(); 
            }
        }

        private void ShowHeaderPanel()
        {
            // The mode is set first so that key handling matches the panel now showing.
            mode = Mode.Header;
            coefficientsPanel.Visible = false;
            dataPairsPanel.Visible = false;

            headerPanel.Visible = true;
            // All panels are docked to fill the same area, so the visible one is also brought to
            // the front.
            headerPanel.BringToFront();

            selectionMenu.SelectedIndex = 0;
            selectionMenu.Focus();
            SetButtonText("Cancel", "", "", "OK");
        }

        private void ShowCoefficientsPanel()
        {
            mode = Mode.Coeefficients;
            // Saves the current texts as the restore point for F1 in this panel.
            coefficientsCopy[0] = selectionMenu1.Items[0];
            coefficientsCopy[1] = selectionMenu1.Items[1];
            coefficientsCopy[2] = selectionMenu1.Items[2];
            SetButtonText("Cancel", "", "", "OK");

            headerPanel.Visible = false;
            dataPairsPanel.Visible = false;

            coefficientsPanel.Visible = true;
            coefficientsPanel.BringToFront();

            selectionMenu1.SelectedIndex = 0;
            selectionMenu1.Focus();
        }

        private void ShowDataPairsPanel()
        {
            mode = Mode.DataPairs;
            // Saves the row texts and a deep copy of the entries, so that F1 can undo additions,
            // edits and deletions together.
            temperaturesCopy = selectionMenu3.Labels.ToArray();
            voltagesCopy = selectionMenu3.Items.ToArray();
            deviationEntriesSnapshot = deviationEntriesCopy.Select(o => new DeviationEntry(o.Temperature, o.Voltage)).ToList();
            SetButtonText("Cancel", "Delete", "", "OK");

            headerPanel.Visible = false;
            coefficientsPanel.Visible = false;

            dataPairsPanel.Visible = true;
            dataPairsPanel.BringToFront();

            selectionMenu2.SelectedIndex = 0;
            selectionMenu2.SelectedSide = 0;
            selectionMenu2.Focus();
        }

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
            // Only buttons that have a caption get the reversed focus look.
            button1.ReverseOnFocus = button1.Text != "";
            button2.ReverseOnFocus = button2.Text != "";
            button3.ReverseOnFocus = button3.Text != "";
            button4.ReverseOnFocus = button4.Text != "";
        }

        private void BeginEdit()
        {
            // Selects the header item from the conversion's deviation type through headerItems.
            selectionMenu.Items[0] = headerItems[(int)conversion.DeviationType];

            selectionMenu1.Items[0] = conversion.RangeCoefficients[0][0].ToString(COEFFICIENTFORMAT);
            selectionMenu1.Items[1] = conversion.RangeCoefficients[0][1].ToString(COEFFICIENTFORMAT);
            selectionMenu1.Items[2] = conversion.RangeCoefficients[0][2].ToString(COEFFICIENTFORMAT);

            // The list is rebuilt from new entry objects, so edits never touch the conversion's
            // own entries before EndEdit.
            deviationEntriesCopy.Clear();
            foreach (DeviationEntry entry in conversion.DeviationEntries)
            {
                deviationEntriesCopy.Add(new DeviationEntry(entry.Temperature, entry.Voltage));
            }
            // Guarantees the fixed 0°C/0µV pair is present. When it is missing it is appended at
            // the end, and the rows are not sorted until the first SortAndBind.
            if (deviationEntriesCopy.Find(o => o.Temperature == 0 && o.Voltage == 0) == null)
            {
                deviationEntriesCopy.Add(new DeviationEntry(0, 0));
            }

            selectionMenu3.Labels = new List<string>(deviationEntriesCopy.Select(o => o.Temperature.ToString(TEMPERATUREFORMAT)));
            selectionMenu3.Items = new List<string>(deviationEntriesCopy.Select(o => o.Voltage.ToString(VOLTAGEFORMAT)));
        }

        private void EndEdit()
        {
            // Header item 0 (Coefficients) maps to DeviationType 0, and anything else maps to 1.
            conversion.DeviationType = (DeviationType)(selectionMenu.Items[0] == headerItems[0] ? 0 : 1);

            conversion.RangeCoefficients[0][0] = double.Parse(selectionMenu1.Items[0]);
            conversion.RangeCoefficients[0][1] = double.Parse(selectionMenu1.Items[1]);
            conversion.RangeCoefficients[0][2] = double.Parse(selectionMenu1.Items[2]);

            // Entries are rebuilt from the displayed text rather than from deviationEntriesCopy.
            // Saved values therefore carry display precision: 12.3456 shown as "12.346" is stored
            // as 12.346. Text that fails to parse is stored as 0.
            conversion.DeviationEntries.Clear();
            for (int i = 0; i < selectionMenu3.Labels.Count; i++)
            {
                double temperature = 0;
                double voltage = 0;
                try { temperature = double.Parse(selectionMenu3.Labels[i]); }
                catch { }
                try { voltage = double.Parse(selectionMenu3.Items[i]); }
                catch { }
                conversion.DeviationEntries.Add(new DeviationEntry(temperature, voltage));
            }
        }

        /// <summary>
        /// Side 0 edits the label (left column) and side 1 the item (right column) of row field.
        /// The current text seeds the dialog, and text that fails to parse, such as "&lt;new&gt;",
        /// starts at 0. The text changes only when the dialog returns OK, and the new value is
        /// formatted with the given format.
        /// </summary>
        private void EditDouble(SelectionMenu selectionMenu, int field, int side, string caption, string format)
        {
            double value = 0;
            try
            {
                switch (side)
                {
                    case 0:
                        value = double.Parse(selectionMenu.Labels[field]);
                        break;
                    case 1:
                        value = double.Parse(selectionMenu.Items[field]);
                        break;
                }
            }
            catch { }

            using (NumberEntryDialog dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Double))
            {
                dialog.Caption = caption;
                dialog.Format = format;
                dialog.Value = value;
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    switch (side)
                    {
                        case 0:
                            selectionMenu.Labels[field] = ((double)dialog.Value).ToString(format);
                            break;
                        case 1:
                            selectionMenu.Items[field] = ((double)dialog.Value).ToString(format);
                            break;
                    }
                }
            }
        }

        private void DeleteDeviation()
        {
            // SelectedIndex is -1 when no row is selected.
            if (selectionMenu3.SelectedIndex == -1)
            {
                WarningDialog.Show(tr("No data pair was selected"), tr("Could not delete"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
                return;
            }

            DeviationEntry selected = deviationEntriesCopy[selectionMenu3.SelectedIndex];
            if (selected.Temperature == 0 && selected.Voltage == 0)
            {
                WarningDialog.Show(tr("Cannot remove this fixed data pair"), tr("Remove failed"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
                return;
            }

            if (WarningDialog.Show(tr("Are you sure you want to remove the data pair"), tr("Please confirm"), WarningDialogButtons.YesNo, WarningDialogIcon.Question, Localisation.Instance.strings) == DialogResult.Yes)
            {
                deviationEntriesCopy.Remove(selected);
                // Computed before rebinding, while Items still includes the row being removed. For
                // example, with 5 rows and index 4 selected it is true.
                bool retainPosition = selectionMenu3.SelectedIndex == selectionMenu3.Items.Count - 1;
                if (retainPosition)
                {
                    // Moving to the start before the shorter list is bound, and to the end
                    // afterwards, leaves the cursor on the new last row.
                    selectionMenu3.MoveToStart();
                }
                SortAndBind();
                if (retainPosition)
                {
                    selectionMenu3.MoveToEnd();
                }
            }
        }

        private void SortAndBind()
        {
            // Sorts by temperature only, then rebinds both columns so that row indexes match the
            // list again.
            deviationEntriesCopy.Sort((a, b) => a.Temperature.CompareTo(b.Temperature));
            selectionMenu3.Labels = new List<string>(deviationEntriesCopy.Select(o => o.Temperature.ToString(TEMPERATUREFORMAT)));
            selectionMenu3.Items = new List<string>(deviationEntriesCopy.Select(o => o.Voltage.ToString(VOLTAGEFORMAT)));
            selectionMenu3.Refresh();
        }

        /// <summary>
        /// Colours the fixed 0°C/0µV row red. This depends on row indexes matching
        /// deviationEntriesCopy.
        /// </summary>
        private void OnFormatExistingItem(object sender, FormatItemEventArgs e)
        {
            DeviationEntry entry = deviationEntriesCopy[e.Index];
            if (entry.Temperature == 0 && entry.Voltage == 0)
            {
                e.ForegroundColour = Color.Red;
            }
        }

        /// <summary>
        /// Looks up the text for the key in the Localisation instance.
        /// </summary>
        private string tr(string key)
        {
            return Localisation.Instance[key];
        }
    }
}
