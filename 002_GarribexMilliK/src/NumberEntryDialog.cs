/*
 * Implements a keypad form that builds an integer or floating-point number as text and returns it
 * through Value when the user confirms. Keystrokes and button clicks both go through OnKeyDown:
 * each click is turned into the Keys value stored in the button's Tag, arrow keys move a focus
 * index around the keypad grid, and digit or symbol keys set that index and call OnSubmit to
 * append a character to readout. OnLoad must run before any input, because it assigns the Tags,
 * builds the focusValid mask and formats the starting value. OnOK parses readout, checks it
 * against Minimum and Maximum inclusive, and closes with DialogResult.OK only when both checks
 * pass.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Garribex.MilliKControls;

namespace Garribex.MilliK
{
    public partial class NumberEntryDialog : Form
    {
        /// <summary>
        /// Chooses whether the dialog parses and stores an int or a double; every boxed value,
        /// minimum and maximum must match it, as CheckType and the casts in OnLoad and OnOK
        /// require.
        /// </summary>
        public enum EntryType
        {
            Double, Integer
        }
        #region Design paramters

        /// <summary>
        /// Write-only; the text goes straight to the caption label, so it can be set at any time
        /// after construction.
        /// </summary>
        public string Caption
        {
            set { captionLabel.Text = value; }
        }

        private EntryType entryType;
        /// <summary>
        /// Index of the keypad key that has focus: 0 is Exp, 1 to 9 the digits, 10 minus, 11 zero
        /// and 12 the point. Indices 1 to 12 form four rows of three, which the arrow-key
        /// arithmetic in OnKeyDown relies on.
        /// </summary>
        private int focus;

        /// <summary>
        /// Boxed int or double matching entryType; OnLoad formats it as the starting readout, and
        /// OnOK replaces it with the parsed entry.
        /// </summary>
        private object value;

        public object Value
        {
            get { return value; }
            set
            {
                // Rejects a value of the wrong boxed type; for example, assigning 5 to a Double
                // dialog throws, because the literal boxes as int and a later (double) unbox would
                // fail.
                CheckType(value);
                this.value = value;
            }
        }

        private object maximum;

        public object Minimum
        {
            // Besides bounding OnOK, a minimum of zero or more hides the minus key in OnLoad, so
            // it must be set before the form loads.
            get { return minimum; }
            set
            {
                CheckType(value);
                minimum = value;
            }
        }

        private object minimum;

        public object Maximum
        {
            get { return maximum; }
            set
            {
                CheckType(value);
                maximum = value;
            }
        }

        private string format;
        /// <summary>
        /// Uses the same 0 to 12 numbering as focus; false marks a hidden key that arrow navigation
        /// skips.
        /// </summary>
        private bool[] focusValid;

        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        /// Throws a plain Exception when the runtime type is not int for Integer entry or not
        /// double for Double entry.
        /// </summary>
        private void CheckType(Object value)
        {
            if (entryType == EntryType.Integer)
                if (!(value is int)) throw new Exception("Expected integer");
            if (entryType == EntryType.Double)
                if (!(value is double)) throw new Exception("Expected double");
        }
        #endregion

        /// <summary>
        /// Text being built and shown in the readout label; it holds "0" rather than empty whenever
        /// no characters remain.
        /// </summary>
        string readout = "";
        /// <summary>
        /// True until the first accepted key or backspace; while set, the formatted starting value
        /// is shown, but the next key replaces it instead of appending.
        /// </summary>
        bool firstKeystroke = true;
        /// <summary>
        /// Once readout reaches this length, OnSubmit ignores further characters.
        /// </summary>
        int maxChars = 15;

        /// <summary>
        /// Sets type-wide defaults: a value of zero and the full int or double range as bounds, so
        /// OK accepts any number that parses.
        /// </summary>
        public NumberEntryDialog(EntryType entryType)
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it writes to the buttons created there.
            Translate();

            this.entryType = entryType;

            switch (entryType)
            {
                case EntryType.Integer:
                    value = 0;
                    minimum = int.MinValue;
                    maximum = int.MaxValue;
                    break;
                case EntryType.Double:
                    value = 0.0;
                    minimum = double.MinValue;
                    maximum = double.MaxValue;
                    break;
            }

            format = "";

            captionLabel.Text = "";
        }

        public NumberEntryDialog(int value)
        {
            InitializeComponent();

            Translate();

            entryType = EntryType.Integer;

            this.value = value;
            minimum = int.MinValue;
            maximum = int.MaxValue;

            captionLabel.Text = "";
            format = "";
        }

        public NumberEntryDialog(int value, string caption)
        {
            InitializeComponent();

            Translate();

            entryType = EntryType.Integer;

            this.value = value;
            minimum = int.MinValue;
            maximum = int.MaxValue;

            captionLabel.Text = caption;
            format = "";
        }

        /// <summary>
        /// Stores the bounds without comparing them; format stays empty, so the starting readout
        /// and the range message use default int formatting.
        /// </summary>
        public NumberEntryDialog(int value, int minimum, int maximum, string caption)
        {
            InitializeComponent();

            Translate();

            entryType = EntryType.Integer;

            this.value = value;
            this.minimum = minimum;
            this.maximum = maximum;

            format = "";

            captionLabel.Text = caption;
        }


        public NumberEntryDialog(double value)
        {
            InitializeComponent();

            Translate();

            entryType = EntryType.Double;

            this.value = value;
            minimum = double.MinValue;
            maximum = double.MaxValue;

            format = "";

            captionLabel.Text = "";
        }

        public NumberEntryDialog(double value, string caption)
        {
            InitializeComponent();

            Translate();

            entryType = EntryType.Double;

            this.value = value;
            minimum = double.MinValue;
            maximum = double.MaxValue;

            format = "";

            captionLabel.Text = caption;
        }

        /// <summary>
        /// The only constructor that takes a format string; it is applied to the starting readout
        /// with invariant culture and to the bounds in the range warning.
        /// </summary>
        public NumberEntryDialog(double value, double minimum, double maximum, string caption, string format)
        {
            InitializeComponent();

            Translate();

            entryType = EntryType.Double;

            this.value = value;
            this.minimum = minimum;
            this.maximum = maximum;

            this.format = format;

            captionLabel.Text = caption;
        }

        #region Localisation
        /// <summary>
        /// Replaces the designer labels of the four navigation buttons with localized text.
        /// </summary>
        private void Translate()
        {
            button4.Text = tr("OK");
            button3.Text = tr("Backspace");
            button2.Text = tr("Clear");
            button1.Text = tr("Cancel");
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Each Tag records the key the button imitates; OnButtonClick casts the Tag back to
            // Keys, so every button routed there needs one before it is clicked.
            button1.Tag = Keys.F1;
            button2.Tag = Keys.F2;
            button3.Tag = Keys.F3;
            button4.Tag = Keys.F4;

            commandButtonExp.Tag = Keys.E;

            commandButton1.Tag = Keys.D1;
            commandButton2.Tag = Keys.D2;
            commandButton3.Tag = Keys.D3;
            commandButton4.Tag = Keys.D4;
            commandButton5.Tag = Keys.D5;
            commandButton6.Tag = Keys.D6;
            commandButton7.Tag = Keys.D7;
            commandButton8.Tag = Keys.D8;
            commandButton9.Tag = Keys.D9;

            commandButtonMinus.Tag = Keys.Subtract;

            commandButton0.Tag = Keys.D0;

            commandButtonDot.Tag = Keys.Decimal;

            // Entries follow the focus numbering, so the ones at 0, 10 and 12 belong to the Exp,
            // minus and point keys that may be cleared below.
            focusValid = new bool[] { true,            // Exp
                                      true ,true ,true,    // top row
                                      true ,true ,true,    // middle row
                                      true ,true, true,    // bottom row
                                      true,                // minus
                                      true,                // zero
                                      true,                // period
                                    };

            if (entryType == EntryType.Double)
            {
                // Invariant culture keeps the decimal separator a period, matching the '.' the
                // keypad appends and the invariant parse in OnOK.
                readout = ((double)value).ToString(format, CultureInfo.InvariantCulture);

                // When negative values are not allowed, the minus key is hidden and removed from
                // navigation.
                if ((double)minimum >= 0.0)
                {
                    commandButtonMinus.Visible = false;
                    focusValid[10] = false;
                }
            }

            if (entryType == EntryType.Integer)
            {
                readout = ((int)value).ToString(format);

                // Integer entry has no exponent or fraction, so Exp and the point are hidden and
                // masked out.
                commandButtonExp.Visible = false;
                focusValid[0] = false;

                commandButtonDot.Visible = false;
                focusValid[12] = false;

                if ((int)minimum >= 0)
                {
                    commandButtonMinus.Visible = false;
                    focusValid[10] = false;
                }
            }

            readoutLabel.Text = readout;

            // Focus starts on the 5 key, the centre of the digit grid.
            MoveFocus(5);
        }

        private void OnReadoutPanelPaint(object sender, PaintEventArgs e)
        {
            // Draws a one-pixel border; subtracting one keeps the right and bottom edges inside
            // the panel, since DrawRectangle spans width plus one pixels.
            using (var pen = new Pen(Color.DimGray))
                e.Graphics.DrawRectangle(pen, 0, 0, readoutPanel.Width - 1, readoutPanel.Height - 1);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;

            // Raw key values 189 and 190 are remapped so that those keys act like the minus and
            // decimal keys handled below.
            if (e.KeyValue == 189) key = Keys.Subtract;
            if (e.KeyValue == 190) key = Keys.Decimal;

            // Remembered so that focus is moved only when a case below changed the index.
            int oldFocus = focus;

            switch (key)
            {
                // Function keys
                case Keys.F1:
                    OnCancel();
                    break;

                case Keys.F2:
                    OnClear();
                    break;

                case Keys.F3:
                case Keys.Back:
                    OnBackspace();
                    break;

                case Keys.F4:
                    OnOK();
                    break;

                // Keyboard operations
                case Keys.Up:
                    // Moves up one row, wrapping from the top row to the bottom: from 2, focus
                    // becomes 11 (zero). Exp at 0 lies outside the grid and stays put. Hidden keys
                    // are stepped over by looping, so 1 goes to 10 and, if minus is hidden, on to
                    // 7.
                    while (true)
                    {
                        if (focus > 0)
                        {
                            focus = (focus > 3) ? focus - 3 : focus + 9;
                        }

                        if (focus == 0) break;
                        if (focusValid[focus]) break;
                    };
                    break;

                case Keys.Down:
                    // Mirror of Up: 11 goes to 2 and 9 goes to 12, skipping hidden keys.
                    while (true)
                    {
                        if (focus > 0)
                        {
                            focus = (focus < 10) ? focus + 3 : focus - 9;
                        }

                        if (focus == 0) break;
                        if (focusValid[focus]) break;
                    };
                    break;

                case Keys.Left:
                    // Steps left within a row and wraps the left column to the right one, so 4
                    // becomes 6. From 1, focus leaves the grid for Exp, and from Exp it goes to 3.
                    // The loop repeats while the new key is hidden, so in Integer mode 1 skips Exp
                    // and lands on 3.
                    do
                    {
                        switch (focus)
                        {
                            case 0: focus = 3; break;
                            case 1: focus = 0; break;
                            default: focus = ((focus % 3) == 1) ? focus + 2 : focus - 1; break;
                        }
                    }
            while (!focusValid[focus]);
                    break;

                case Keys.Right:
                    // Steps right and wraps 6 to 4; 3 leads to Exp, and Exp leads back to 1, again
                    // skipping hidden keys.
                    do
                        switch (focus)
                        {
                            case 0: focus = 1; break;
                            case 3: focus = 0; break;
                            default: focus = ((focus % 3) == 0) ? focus - 2 : focus + 1; break;
                        }
                    while (!focusValid[focus]);
                    break;

                // Digits and values etc.
                case Keys.E:
                    // An exponent is accepted only for double entry, and only once.
                    if (entryType != EntryType.Integer && !readout.Contains('E'))
                    {
                        focus = 0;
                        OnSubmit();
                    }
                    break;

                case Keys.D1: case Keys.NumPad1:
                    // Each digit key moves focus to its button and appends through OnSubmit, so
                    // typing and pressing the keypad leave the same focus.
                    focus = 1;
                    OnSubmit();
                    break;

                case Keys.D2: case Keys.NumPad2:
                    focus = 2;
                    OnSubmit();
                    break;

                case Keys.D3: case Keys.NumPad3:
                    focus = 3;
                    OnSubmit();
                    break;

                case Keys.D4: case Keys.NumPad4:
                    focus = 4;
                    OnSubmit();
                    break;

                case Keys.D5: case Keys.NumPad5:
                    focus = 5;
                    OnSubmit();
                    break;

                case Keys.D6: case Keys.NumPad6:
                    focus = 6;
                    OnSubmit();
                    break;

                case Keys.D7: case Keys.NumPad7:
                    focus = 7;
                    OnSubmit();
                    break;

                case Keys.D8: case Keys.NumPad8:
                    focus = 8;
                    OnSubmit();
                    break;

                case Keys.D9: case Keys.NumPad9:
                    focus = 9;
                    OnSubmit();
                    break;

                case Keys.Subtract:
                    // Ignored when the minus key is hidden because the minimum is zero or more.
                    if (focusValid[10])
                    {
                        focus = 10;
                        OnSubmit();
                    }
                    break;

                case Keys.D0: case Keys.NumPad0:
                    focus = 11;
                    OnSubmit();
                    break;

                case Keys.Decimal:
                    // focusValid[0] is false only for integer entry, so these conditions admit
                    // double entry alone. A second point is refused unless this is the first
                    // keystroke, when OnSubmit clears the readout first.
                    if (focusValid[0] && entryType != EntryType.Integer)
                    {
                        if (!readout.Contains('.') || firstKeystroke)
                        {
                            focus = 12;
                            OnSubmit();
                        }
                    }
                    break;

                case Keys.Enter:
                    // Enter presses whichever key has focus.
                    OnSubmit();
                    break;
            }

            if (focus != oldFocus) MoveFocus(focus);

            // Every key is marked handled, including keys that no case matched.
            e.Handled = true;
        }

        /// <summary>
        /// Gives keyboard focus to the button for an index and records the index; values outside 0
        /// to 12 only update the field.
        /// </summary>
        private void MoveFocus(int focus)
        {
            switch (focus)
            {
                case 0: commandButtonExp.Focus(); break;

                case 1: commandButton1.Focus(); break;
                case 2: commandButton2.Focus(); break;
                case 3: commandButton3.Focus(); break;

                case 4: commandButton4.Focus(); break;
                case 5: commandButton5.Focus(); break;
                case 6: commandButton6.Focus(); break;

                case 7: commandButton7.Focus(); break;
                case 8: commandButton8.Focus(); break;
                case 9: commandButton9.Focus(); break;

                case 10: commandButtonMinus.Focus(); break;

                case 11: commandButton0.Focus(); break;

                case 12: commandButtonDot.Focus(); break;

                default: break;
            }

            this.focus = focus;
        }

        private void OnSubmit()
        {
            // A lone zero is dropped so that the first digit replaces it rather than leaving a
            // leading zero; at 15 characters the key is then ignored.
            if (readout == "0") readout = "";

            if (firstKeystroke)
                readout = "";

            if (readout.Length == maxChars) return;

            firstKeystroke = false;

            switch (focus)
            {
                case 1: readout += "1"; break;
                case 2: readout += "2"; break;
                case 3: readout += "3"; break;

                case 4: readout += "4"; break;
                case 5: readout += "5"; break;
                case 6: readout += "6"; break;

                case 7: readout += "7"; break;
                case 8: readout += "8"; break;
                case 9: readout += "9"; break;

                case 11: readout += "0"; break;

                case 10:
                    // Minus is allowed only at the start or right after E: "1.2E" becomes "1.2E-",
                    // while minus after "7" does nothing.
                    if (readout.Length == 0 || readout.EndsWith("E"))
                        readout += "-";
                    break;

                case 12:
                    if (entryType != EntryType.Integer && !readout.Contains('.'))
                        readout += ".";
                    break;

                case 0:
                    if (entryType != EntryType.Integer && !readout.Contains('E'))
                        readout += "E";
                    break;

                default:
                    break;
            }

            // Keys that append nothing, such as a refused point in Integer mode on a first
            // keystroke, leave "0" rather than a blank display.
            if (readout.Trim() == "") readout = "0";

            readoutLabel.Text = readout;
        }

        private void OnBackspace()
        {
            // On the first keystroke a zero starting value is cleared outright, but a non-zero
            // value is kept and edited: backspace on a starting "12.5" gives "12.", and later
            // digits append to it.
            if (firstKeystroke && IsZero())
                readout = "";

            firstKeystroke = false;

            if (readout != "")
                readout = readout.Substring(0, readout.Length - 1);

            // Deleting the last character shows "0", which OnSubmit drops when the next digit
            // arrives.
            if (readout == "") readout = "0";

            readoutLabel.Text = readout;
        }

        private void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Parses readout by entry type. A parse failure or a value outside the inclusive Minimum
        /// to Maximum range shows a warning and keeps the dialog open; otherwise the dialog closes
        /// with OK.
        /// </summary>
        private void OnOK()
        {
            bool ok = true;

            if (entryType == EntryType.Integer)
            {
                try
                {
                    value = int.Parse(readout);
                }
                catch
                {
                    WarningDialog.Show(tr("Badly entered number"), tr("Entry Error"),
                                       WarningDialogButtons.OK,
                                       WarningDialogIcon.Warning, Localisation.Instance.strings);

                    ok = false;
                }

                if (ok)
                {
                    // These casts unbox the stored bounds, which must be ints on this path.
                    ok = (int)value >= (int)minimum && (int)value <= (int)maximum;
                    if (!ok)
                    {
                        WarningDialog.Show(
                            string.Format(tr("Number should be between {0} and {1}"),
                            ((int)minimum).ToString(format), ((int)maximum).ToString(format)),
                            tr("Invalid Entry"),
                            WarningDialogButtons.OK,
                            WarningDialogIcon.Warning, Localisation.Instance.strings);
                    }
                }
            }

            if (entryType == EntryType.Double)
            {
                try
                {
                    // Invariant culture makes '.' the decimal separator regardless of system
                    // settings.
                    value = double.Parse(readout, CultureInfo.InvariantCulture);
                }
                catch
                {
                    var sb = new StringBuilder();

                    sb.AppendLine(tr("Badly entered number"));
                    sb.AppendLine();
                    sb.AppendLine(tr("Examples:-"));
                    sb.AppendLine();
                    sb.AppendLine("  0.00123\t-0.00123");
                    sb.AppendLine("  1.23E-3\t12300.00");
                    sb.AppendLine("  1.23e4");

                    WarningDialog.Show(sb.ToString(), tr("Entry Error"),
                                       WarningDialogButtons.OK,
                                       WarningDialogIcon.Warning, Localisation.Instance.strings);

                    ok = false;
                }

                if (ok)
                {
                    ok = (double)value >= (double)minimum && (double)value <= (double)maximum;
                    if (!ok)
                    {
                        WarningDialog.Show(
                            string.Format(tr("Number should be between {0} and {1}"),
                            ((double)minimum).ToString(format), ((double)maximum).ToString(format)),
                            "Invalid Entry",
                            WarningDialogButtons.OK,
                            WarningDialogIcon.Warning, Localisation.Instance.strings);
                    }
                }
            }

            if (ok)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void OnButtonClick(object sender, CommandEventArgs e)
        {
            // Clear is handled here directly rather than through its F2 Tag; the F2 key path also
            // ends in OnClear.
            if (sender == button2)
            {
                OnClear();
                return;
            }

            Control ctrl = sender as Control;

            // Replays the button as a key press so that clicks share the keyboard logic; sender is
            // null because OnKeyDown does not read it.
            OnKeyDown(null, new KeyEventArgs((Keys)ctrl.Tag));

            // Returns focus to the keypad key at the current index after any click, including
            // clicks on the navigation buttons.
            MoveFocus(focus);
        }

        /// <summary>
        /// Resets the display to zero without touching firstKeystroke; the next digit still
        /// replaces the zero through OnSubmit.
        /// </summary>
        private void OnClear()
        {
            readout = "0";
            readoutLabel.Text = "0";
            MoveFocus(focus);
        }

        /// <summary>
        /// Called only by OnBackspace to decide whether the starting value is cleared; a readout
        /// that fails to parse counts as zero.
        /// </summary>
        private bool IsZero()
        {
            if (entryType == EntryType.Integer)
            {
                try
                {
                    int val = int.Parse(readout);
                    return val == 0;
                }
                catch
                {
                    return true;
                }
            }

            if (entryType == EntryType.Double)
            {
                try
                {
                    double val = double.Parse(readout);
                    // Magnitudes below 0.000001 count as zero, so a starting value of 1E-7 is
                    // cleared on the first backspace.
                    return Math.Abs(val) < 0.000001;
                }
                catch
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up localized text by key through the Localisation singleton's indexer.
        /// </summary>
        private string tr(string key)
        {
            return Localisation.Instance[key];
        }
    }
}
