/*
 * Lets the user pick a date, and optionally a time of day and one of two date formats, through a
 * selection menu whose items hold each field's current value as text. Setting Date rebuilds the
 * menu rows for the EnterTime and EnterFormat flags, fills the pick lists and writes the date's
 * parts into the rows, so those flags need to be set before Date. Change events step a value by
 * the event's Change amount and wrap it within its range, while editing opens a list dialog; after
 * either, the day list and the day value are matched to the chosen month. OK or F4 parses the rows
 * back into Date and Format, and Cancel or F1 closes without touching them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Garribex.MilliK
{
    /// <summary>
    /// Dialog for choosing a date, with optional time and format fields. Items in the selection
    /// menu are indexed by the field constants below, except that format takes index 3 when time
    /// fields are absent; time fields exist only when EnterTime is set and the format field only
    /// when EnterFormat is set.
    /// </summary>
    public class DateEntryDialog : Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The bottom-row buttons each carry a key in their Tag; only the ones tagged F1 and F4
        /// lead to any action.
        /// </summary>
        private Garribex.MilliKControls.CommandButton button4;
        private Panel mainPanel;
        private Label captionLabel;
        private Garribex.MilliKControls.CommandButton button3;
        private Garribex.MilliKControls.CommandButton button2;
        private Panel navigationPanel;
        private Garribex.MilliKControls.CommandButton button1;
        /// <summary>
        /// Each item is the text of one field's value. SetupSelectionMenu rebuilds the Items list,
        /// and the items are read with int.Parse, so every date and time item must hold digits
        /// before OK or a change event.
        /// </summary>
        private Garribex.MilliKControls.SelectionMenu selectionMenu;

        // field indexes
        private const int YEAR = 0;
        /// <summary>
        /// Format sits at index 6 after the time fields at 3 to 5; with EnterFormat but not
        /// EnterTime the menu has only four items and format sits at index 3.
        /// </summary>
        private const int MONTH = 1;
        private const int DAY = 2;
        private const int HOUR = 3;
        private const int MINUTE = 4;
        private const int SECOND = 5;
        private const int FORMAT = 6;

        // list of selections for each field
        private string[] years;
        /// <summary>
        /// Pick lists for the edit dialog, built by InitializeSelections; CheckDay rebuilds days
        /// whenever the month's length changes.
        /// </summary>
        private string[] months;
        private string[] days;
        private string[] hours;
        private string[] minutes;
        private string[] seconds;
        /// <summary>
        /// OnChangeSelection toggles between exactly these two entries, so on a change any value
        /// other than the first becomes the first.
        /// </summary>
        private readonly string[] formats = { "dd/MM/yyyy", "MM/dd/yyyy" };

        // true if hour/min/sec fields to be included
        private bool enterTime = false;

        // true if date format is to be included
        private bool enterFormat = false;

        // the internal date representation
        private DateTime date;

        // the internal date format
        private string format = "dd/MM/yyyy";

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with three empty Year, Month and Day rows. The constructor
        /// retranslates these labels, and SetupSelectionMenu replaces the rows once Date or a flag
        /// is set. All four buttons share OnButtonClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.mainPanel = new Panel();
            this.selectionMenu = new Garribex.MilliKControls.SelectionMenu();
            this.captionLabel = new Label();
            this.button3 = new Garribex.MilliKControls.CommandButton();
            this.button2 = new Garribex.MilliKControls.CommandButton();
            this.navigationPanel = new Panel();
            this.button1 = new Garribex.MilliKControls.CommandButton();
            this.mainPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.SystemColors.Window;
            this.mainPanel.Controls.Add(this.selectionMenu);
            this.mainPanel.Controls.Add(this.captionLabel);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(320, 193);
            // 
            // selectionMenu
            // 
            this.selectionMenu.BackColor = System.Drawing.Color.White;
            this.selectionMenu.ForeColor = System.Drawing.Color.DimGray;
            this.selectionMenu.ItemAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu.Items.Add("");
            this.selectionMenu.Items.Add("");
            this.selectionMenu.Items.Add("");
            this.selectionMenu.LabelAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.selectionMenu.Labels.Add("Year");
            this.selectionMenu.Labels.Add("Month");
            this.selectionMenu.Labels.Add("Day");
            this.selectionMenu.LineThickness = 1;
            this.selectionMenu.Location = new System.Drawing.Point(38, 41);
            this.selectionMenu.MinimumLabelWidth = 100;
            this.selectionMenu.Name = "selectionMenu";
            this.selectionMenu.NextSelectionMenu = null;
            this.selectionMenu.PreviousSelectionMenu = null;
            this.selectionMenu.SelectedIndex = -1;
            this.selectionMenu.SelectedItem = null;
            this.selectionMenu.SelectedSide = 1;
            this.selectionMenu.Size = new System.Drawing.Size(227, 146);
            this.selectionMenu.TabIndex = 1;
            this.selectionMenu.ChangeSelection += new EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(OnChangeSelection);
            this.selectionMenu.EditSelection += new EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // captionLabel
            // 
            this.captionLabel.ForeColor = System.Drawing.Color.Blue;
            this.captionLabel.Location = new System.Drawing.Point(57, 17);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(260, 19);

            // 
            // button4
            // 
            this.button4.BackColor = System.Drawing.Color.White;
            this.button4.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button4.ForeColor = System.Drawing.Color.Red;
            this.button4.LineThickness = 1;
            this.button4.Location = new System.Drawing.Point(241, 1);
            this.button4.Name = "button4";
            this.button4.ReverseOnFocus = true;
            this.button4.Size = new System.Drawing.Size(78, 20);
            this.button4.TabIndex = 16;
            this.button4.TabStop = false;
            this.button4.Text = "OK";
            this.button4.Click += new EventHandler(OnButtonClick);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button3.ForeColor = System.Drawing.Color.Red;
            this.button3.LineThickness = 1;
            this.button3.Location = new System.Drawing.Point(161, 1);
            this.button3.Name = "button3";
            this.button3.ReverseOnFocus = true;
            this.button3.Size = new System.Drawing.Size(78, 20);
            this.button3.TabIndex = 15;
            this.button3.TabStop = false;
            this.button3.Click += new EventHandler(OnButtonClick);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button2.ForeColor = System.Drawing.Color.Red;
            this.button2.LineThickness = 1;
            this.button2.Location = new System.Drawing.Point(81, 1);
            this.button2.Name = "button2";
            this.button2.ReverseOnFocus = true;
            this.button2.Size = new System.Drawing.Size(78, 20);
            this.button2.TabIndex = 14;
            this.button2.TabStop = false;
            this.button2.Click += new EventHandler(OnButtonClick);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button1.ForeColor = System.Drawing.Color.Red;
            this.button1.LineThickness = 1;
            this.button1.Location = new System.Drawing.Point(1, 1);
            this.button1.Name = "button1";
            this.button1.ReverseOnFocus = true;
            this.button1.Size = new System.Drawing.Size(78, 20);
            this.button1.TabIndex = 13;
            this.button1.TabStop = false;
            this.button1.Text = "Cancel";
            this.button1.Click += new EventHandler(OnButtonClick);
            // 
            // navigationPanel
            // 
            this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationPanel.Controls.Add(this.button4);
            this.navigationPanel.Controls.Add(this.button3);
            this.navigationPanel.Controls.Add(this.button2);
            this.navigationPanel.Controls.Add(this.button1);
            this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.navigationPanel.Location = new System.Drawing.Point(0, 193);
            this.navigationPanel.Name = "navigationPanel";
            this.navigationPanel.Size = new System.Drawing.Size(320, 22);
            // 
            // DateEntryDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.navigationPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "DateEntryDialog";
            this.KeyDown += new KeyEventHandler(OnKeyDown);
            this.mainPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public string Caption
        {
            get
            {
                return this.captionLabel.Text;
            }

            set
            {
                this.captionLabel.Text = value;
            }
        }

        /// <summary>
        /// Rebuilds the menu rows at once, which leaves every item empty until Date is next set.
        /// </summary>
        public bool EnterTime
        {
            get
            {
                return enterTime;
            }

            set
            {
                enterTime = value;
                SetupSelectionMenu();
            }
        }

        /// <summary>
        /// Like EnterTime, it rebuilds the rows empty, so it belongs before Date.
        /// </summary>
        public bool EnterFormat
        {
            get
            {
                return enterFormat;
            }

            set
            {
                enterFormat = value;
                SetupSelectionMenu();
            }
        }
        /// <summary>
        /// The setter's order matters. The rows are recreated first, then the pick lists are built
        /// for the month of value, and only then are the rows filled; filling before rebuilding
        /// would lose the written values. The getter returns the last value set, or the one built
        /// in OnOK.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return date;
            }

            set
            {
                date = value;
                SetupSelectionMenu();
                InitializeSelections(value);
                RefreshScreen();
            }
        }

        /// <summary>
        /// The menu shows format only through RefreshScreen, so a new Format appears only once Date
        /// is set afterwards. OnOK overwrites it from the menu when EnterFormat is on.
        /// </summary>
        public string Format
        {
            get
            {
                return format;
            }

            set
            {
                format = value;
            }
        }
        public DateEntryDialog()
        {
            this.InitializeComponent();

            // translate form
            this.selectionMenu.Labels[0] = this.tr("Year");
            this.selectionMenu.Labels[1] = this.tr("Month");
            this.selectionMenu.Labels[2] = this.tr("Day");
            this.button4.Text = this.tr("OK");
            this.button1.Text = this.tr("Cancel");
            this.selectionMenu.SelectedIndex = YEAR;

            // Tags map each button to the key it stands for, so OnButtonClick can reuse OnKeyDown.
            this.button1.Tag = Keys.F1;
            this.button2.Tag = Keys.F2;
            this.button3.Tag = Keys.F3;
            this.button4.Tag = Keys.F4;
        }

        /// <summary>
        /// F2, F3 and every other key fall through without action.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    this.OnCancel();
                    break;
                case Keys.F4:
                    this.OnOK();
                    break;
            }
        }

        /// <summary>
        /// Turns a click into the key stored in the button's Tag and sends it through OnKeyDown, so
        /// buttons and function keys share one path; the Tag must be a Keys value, as the
        /// constructor sets.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            Control button = sender as Control;
            this.OnKeyDown(this, new KeyEventArgs((Keys)button.Tag));
        }


        private void OnCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Reads the date rows by their fixed indexes and the format row through MenuIndex.
        /// CheckDay runs after each edit and change and clamps the day, so the year, month and day
        /// passed to DateTime form a real date.
        /// </summary>
        private void OnOK()
        {
            // date fields
            int year = int.Parse(this.selectionMenu.Items[0]);
            int month = int.Parse(this.selectionMenu.Items[1]);
            int day = int.Parse(this.selectionMenu.Items[2]);
            // time fields
            int hour = 0;
            int minute = 0;
            int second = 0;

            // add time fields if requested
            if (this.enterTime)
            {
                hour = int.Parse(this.selectionMenu.Items[3]);
                minute = int.Parse(this.selectionMenu.Items[4]);
                second = int.Parse(this.selectionMenu.Items[5]);
            }

            this.date = new DateTime(year, month, day, hour, minute, second);
            if (this.enterFormat)
            {
                this.format = this.selectionMenu.Items[this.MenuIndex(FORMAT)];
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The event's menu index is first mapped to a field, so without time rows index 3 opens
        /// the format list. Date and time fields pass their constant as the menu index, which
        /// matches because those rows keep their positions; only format needs MenuIndex.
        /// </summary>
        private void OnEditSelection(object sender, Garribex.MilliKControls.SelectionEditEventArgs e)
        {
            switch (this.FieldOf(e.Index))
            {
                case YEAR:
                    this.EditSelection(YEAR, this.years, this.tr("Please select a year"), null);
                    break;
                case MONTH:
                    this.EditSelection(MONTH, this.months, this.tr("Please select a month"), null);
                    break;
                case DAY:
                    this.EditSelection(DAY, this.days, this.tr("Please select a day"), null);
                    break;
                case HOUR:
                    this.EditSelection(HOUR, this.hours, this.tr("Please select an hour"), null);
                    break;
                case MINUTE:
                    this.EditSelection(MINUTE, this.minutes, this.tr("Please select a minutes"), null);
                    break;
                case SECOND:
                    this.EditSelection(SECOND, this.seconds, this.tr("Please select a seconds"), null);
                    break;
                case FORMAT:
                    this.EditSelection(this.MenuIndex(FORMAT), this.formats, this.tr("Please select a format"), null);
                    break;
            }
            
            // cycle day
            this.CheckDay();
        }
        /// <summary>
        /// Month and year are read before the switch, so the day range uses the month shown now;
        /// for example, February 2024 gives 1 to 29. The year range 1999 to 2099 matches the 101
        /// entries built by InitializeSelections. Format gets limits of -1, so it skips the numeric
        /// wrap and is toggled instead.
        /// </summary>
        private void OnChangeSelection(object sender, Garribex.MilliKControls.SelectionChangeEventArgs e)
        {
            int minimum;
            int maximum;

            int month = int.Parse(this.selectionMenu.Items[MONTH]);
            int year = int.Parse(this.selectionMenu.Items[YEAR]);

            switch (this.FieldOf(e.Index))
            {
                case YEAR:
                    minimum = 1999;
                    maximum = 2099;
                    break;
                case MONTH:
                    minimum = 1;
                    maximum = 12;
                    break;
                case DAY:
                    minimum = 1;
                    maximum = DateTime.DaysInMonth(year, month);
                    break;
                case HOUR:
                    minimum = 0;
                    maximum = 23;
                    break;
                case MINUTE:
                case SECOND:
                    minimum = 0;
                    maximum = 59;
                    break;
                case FORMAT:
                default:
                    minimum = -1;
                    maximum = -1;
                    break;
            }

            if (this.FieldOf(e.Index) == FORMAT)
            {
                this.selectionMenu.Items[e.Index] = this.selectionMenu.Items[e.Index] == this.formats[0] ? this.formats[1] : this.formats[0];
                this.selectionMenu.UpdateItem(e.Index);
            }

            // deal with method cycling
            if (minimum >= 0)
            {
                // Wrapping example: month 12 with Change 1 gives 13, which is above the maximum,
                // so it becomes 1; day 1 with Change -1 in a 30-day month becomes 30. A step past
                // either end lands on the opposite end, not on the remainder: month 5 plus 20
                // becomes 1.
                int value = int.Parse(this.selectionMenu.Items[e.Index]);

                value += e.Change;
                if (value < minimum)
                {
                    value = maximum;
                }
                if (value > maximum)
                {
                    value = minimum;
                }
                this.selectionMenu.Items[e.Index] = value.ToString();
                this.selectionMenu.UpdateItem(e.Index);
            }

            // cycle day
            this.CheckDay();
        }

        /// <summary>
        /// Keeps the day list and the day row in line with the year and month now shown. The list
        /// is rebuilt when the month's length differs, and a day past the end is clamped; for
        /// example, day 31 becomes 30 after the month changes to April. A day within range is left
        /// alone.
        /// </summary>
        private void CheckDay()
        {
            int year = int.Parse(this.selectionMenu.Items[YEAR]);
            int month = int.Parse(this.selectionMenu.Items[MONTH]);
            int day = int.Parse(this.selectionMenu.Items[DAY]);

            int numberOfDays = DateTime.DaysInMonth(year, month);

            // re-initialise day list
            if (this.days.Length != numberOfDays)
            {
                this.days = new string[numberOfDays];
                for (int i = 0; i < this.days.Length; i++)
                {
                    this.days[i] = (i + 1).ToString();
                }
            }

            // reset number of day if necessary;
            if (day > numberOfDays)
            {
                day = numberOfDays;
                this.selectionMenu.Items[DAY] = day.ToString();
                this.selectionMenu.Refresh();
            }
        }

        /// <summary>
        /// Builds every pick list from scratch. Only days depends on date and is sized by its
        /// month, for example 29 entries for a leap February. Years run from 1999 to 2099, and
        /// hours, minutes and seconds start at 0.
        /// </summary>
        private void InitializeSelections(DateTime date)
        {
            // initialise menu options
            this.years = new string[101];
            for (int i = 0; i < this.years.Length; i++)
            {
                this.years[i] = (1999 + i).ToString();
            }
            this.months = new string[12];
            for (int i = 0; i < this.months.Length; i++)
            {
                this.months[i] = (i + 1).ToString();
            }

            // init day in terms of the month
            this.days = new string[DateTime.DaysInMonth(date.Year, date.Month)];
            for (int i = 0; i < this.days.Length; i++)
            {
                this.days[i] = (i + 1).ToString();
            }

            this.hours = new string[24];
            for (int i = 0; i < this.hours.Length; i++)
            {
                this.hours[i] = i.ToString();
            }

            this.minutes = new string[60];
            for (int i = 0; i < this.minutes.Length; i++)
            {
                this.minutes[i] = i.ToString();
            }

            this.seconds = new string[60];
            for (int i = 0; i < this.seconds.Length; i++)
            {
                this.seconds[i] = i.ToString();
            }
        }

        /// <summary>
        /// Assumes the rows already exist in the layout SetupSelectionMenu made: time values go to
        /// indexes 3 to 5 only with EnterTime, and format goes through MenuIndex.
        /// </summary>
        private void RefreshScreen()
        {
            this.selectionMenu.Items[YEAR] = this.date.Year.ToString();
            this.selectionMenu.Items[MONTH] = this.date.Month.ToString();
            this.selectionMenu.Items[DAY] = this.date.Day.ToString();
            if (this.enterTime)
            {
                this.selectionMenu.Items[HOUR] = this.date.Hour.ToString();
                this.selectionMenu.Items[MINUTE] = this.date.Minute.ToString();
                this.selectionMenu.Items[SECOND] = this.date.Second.ToString();
            }
            if (this.enterFormat)
            {
                this.selectionMenu.Items[this.MenuIndex(FORMAT)] = this.format;
            }
            this.selectionMenu.Refresh();
        }

        /// <summary>
        /// Rebuilds labels and items together so both lists keep the same length: three date rows,
        /// plus three time rows with EnterTime, plus one format row with EnterFormat. That gives 3,
        /// 4, 6 or 7 rows, all starting empty.
        /// </summary>
        private void SetupSelectionMenu()
        {
            this.selectionMenu.Items.Clear();
            this.selectionMenu.Labels.Clear();
            this.selectionMenu.Labels.AddRange(
                new string[] { 
                    this.tr("Year"), 
                    this.tr("Month"), 
                    this.tr("Day") 
                 });
            this.selectionMenu.Items.AddRange(
                new string[] {
                   "",
                   "",
                   ""
                });

            if (this.enterTime)
            {
                this.selectionMenu.Labels.AddRange(
                   new string[] { 
                    this.tr("Hour"), 
                    this.tr("Minute"), 
                    this.tr("Second") 
                });

                this.selectionMenu.Items.AddRange(
                    new string[] {
                   "",
                   "",
                   ""
                });
            }

            if (this.EnterFormat)
            {
                this.selectionMenu.Labels.AddRange(
                   new string[] {
                    this.tr("Format") 
                });

                this.selectionMenu.Items.AddRange(
                    new string[] {
                        ""
                });
            }
        }

        /// <summary>
        /// field is used directly as the menu index. The dialog preselects the current value, or
        /// the first item when the row is empty. Only an OK result writes back: the row is set to
        /// the chosen item whether or not it changed, and the optional callback runs only on a
        /// change. The menu is refreshed in every case except an empty list.
        /// </summary>
        private void EditSelection(
            int field,
            string[] items,
            string caption,
            SelectionChangedDelegate onSelectionChanged)
        {
            // must have something to choose from
            if (items.Length == 0)
            {
                return;
            }

            // save original selection
            string selection = this.selectionMenu.Items[field];

            using (ListSelectionDialog dialog = new ListSelectionDialog())
            {
                // show the caption
                dialog.Caption = caption;
                // then add the items
                dialog.Items = items;
                // set up the seleted option
                dialog.SelectedItem = selection != "" ? selection : items[0];
                // and show it
                dialog.ShowDialog();

                if (dialog.DialogResult == DialogResult.OK)
                {
                    // check if changed
                    if (dialog.SelectedItem != this.selectionMenu.Items[field])
                    {
                        // update selection menu
                        this.selectionMenu.Items[field] = dialog.SelectedItem;
                        // call delegate if present
                        if (onSelectionChanged != null)
                        {
                            // call special function
                            onSelectionChanged(dialog.SelectedItem);
                        }
                    }

                    // set selection regardless
                    this.selectionMenu.Items[field] = dialog.SelectedItem;
                }
            }
            this.selectionMenu.Refresh();
        }

        /// <summary>
        /// Looks up the display text for key in the shared Localisation instance.
        /// </summary>
        private string tr(string key)
        {
            return Localisation.Instance[key];
        }

        // maps a menu index to its field constant
        private int FieldOf(int index)
        {
            // Example: without time rows, menu index 3 is the format row and maps to FORMAT (6);
            // with time rows, every index maps to itself.
            return (!this.enterTime && index == HOUR) ? FORMAT : index;
        }

        // maps a field constant to its menu index
        private int MenuIndex(int field)
        {
            // Inverse of FieldOf: without time rows FORMAT maps to index 3, otherwise to 6.
            return (!this.enterTime && field == FORMAT) ? HOUR : field;
        }

        // method for management of each item
        private delegate void SelectionChangedDelegate(string newSelection);
    }
}
