/*
 * A borderless dialog for editing the first row of a temperature conversion's range coefficients,
 * shown as the temperatures at 4mA and 20mA. The constructor copies both coefficients into the
 * selection menu as formatted text. Each edit opens a number entry dialog and writes its result
 * back as text. The conversion object itself is only written by EndEdit, after OK passes
 * validation, so Cancel leaves it untouched. Clicks on the bottom buttons are turned into the
 * matching function key press, so keyboard and buttons share one path through OnKeyDown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Garribex.MilliK.Forms
{
    public class LinearForm : Form
    {
        /// <summary>
        /// Values are held as text in this format, so EndEdit stores the rounded value: 3.14159 is
        /// shown as "3.14" and saved as 3.14, and 0.5 becomes "0.50".
        /// </summary>
        private const string OFORMAT = "###0.00";

        /// <summary>
        /// Edited in place, so the caller sees the new coefficients once the dialog closes with OK.
        /// </summary>
        Conversion.TemperatureConversion conversion;

        private System.ComponentModel.IContainer components = null;
        private MilliKControls.CommandButton button4;
        private MilliKControls.CommandButton button3;
        private MilliKControls.CommandButton button2;
        private Panel detailsPanel;
        private Label label1;
        private Label conversionLabel;
        private MilliKControls.SelectionMenu selectionMenu;
        private MilliKControls.CommandButton button1;
        private Panel navigationPanel;

        /// <summary>
        /// Sets only the texts. It binds no conversion and assigns no key tags, so the menu items
        /// stay empty.
        /// </summary>
        public LinearForm()
        {
            InitializeComponent();
            label1.Text = tr("Temperature / °C");
            conversionLabel.Text = tr("4-20mA Temperature Linear Conversion:");
            button4.Text = tr("OK");
            button1.Text = tr("Cancel");
        }

        public LinearForm(Conversion.TemperatureConversion conversion)
        {
            InitializeComponent();
            label1.Text = tr("Temperature / °C");
            conversionLabel.Text = tr("4-20mA Temperature Linear Conversion:");
            button4.Text = tr("OK");
            button1.Text = tr("Cancel");

            this.conversion = conversion;

            // Each tag names the function key the button stands for. OnKeyDown ignores F2 and F3,
            // so button2 and button3 do nothing.
            button1.Tag = Keys.F1;
            button2.Tag = Keys.F2;
            button3.Tag = Keys.F3;
            button4.Tag = Keys.F4;

            // Must run after the conversion field is set, because it reads the coefficients from
            // it.
            BeginEdit();
        }

        #region Events

        /// <summary>
        /// Receives real key presses, since KeyPreview is on, and the synthetic ones from
        /// OnButtonClick.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    OnCancel();
                    break;
                case Keys.F4:
                    OnOK();
                    break;
            }
        }

        private void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// If validation fails, the form stays open and the conversion is not written.
        /// </summary>
        private void OnOK()
        {
            if (ValidateConversion() == true)
            {
                EndEdit();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            Control control = sender as Control;
            // Relies on the button's Tag holding a Keys value.
            OnKeyDown(this, new KeyEventArgs((Keys)control.Tag));
        }

        private void OnChangeSelection(object sender, MilliKControls.SelectionChangeEventArgs e)
        { }

        /// <summary>
        /// Index 0 is the row labelled 4mA and index 1 the row labelled 20mA; any other index is
        /// ignored.
        /// </summary>
        private void OnEditSelection(object sender, MilliKControls.SelectionEditEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    EditDouble(e.Index, tr("Please enter 4mA"), OFORMAT);
                    break;
                case 1:
                    EditDouble(e.Index, tr("Please enter 0mA"), OFORMAT);
                    break;
            }
        }

        #endregion

        #region Custom

        private void BeginEdit()
        {
            selectionMenu.Items[0] = conversion.RangeCoefficients[0][0].ToString(OFORMAT);
            selectionMenu.Items[1] = conversion.RangeCoefficients[0][1].ToString(OFORMAT);
            selectionMenu.Refresh();
        }

        /// <summary>
        /// Parses the strings written by BeginEdit or EditDouble, so they are always in OFORMAT.
        /// </summary>
        private void EndEdit()
        {
            conversion.RangeCoefficients[0][0] = Double.Parse(selectionMenu.Items[0]);
            conversion.RangeCoefficients[0][1] = Double.Parse(selectionMenu.Items[1]);
        }

        /// <summary>
        /// If the current text doesn't parse, the dialog starts at 0.0. If the dialog is cancelled,
        /// the item keeps its old text.
        /// </summary>
        private void EditDouble(int field, string caption, string format)
        {
            double value = 0.0;
            try { value = Double.Parse(selectionMenu.Items[field]); }
            catch { }

            using (NumberEntryDialog dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Double))
            {
                dialog.Caption = caption;
                dialog.Format = format;
                dialog.Value = value;
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    selectionMenu.Items[field] = (((double)dialog.Value).ToString(format));
                }
            }
        }

        /// <summary>
        /// Compares the parsed, already rounded values exactly. "25.00" and "25.00" are rejected,
        /// because a linear map needs two distinct endpoints, while "0.00" and "100.00" pass.
        /// </summary>
        private bool ValidateConversion()
        {
            double v4 = Double.Parse(selectionMenu.Items[0]);
            double v20 = Double.Parse(selectionMenu.Items[1]);

            if (v4 == v20)
            {
                MilliKControls.WarningDialog.Show(tr("Temperatures corresponding to 4mA and 20mA must not be the same."), tr("Invalid Values"), MilliKControls.WarningDialogButtons.OK, MilliKControls.WarningDialogIcon.Warning, Localisation.Instance.strings);
                return false;
            }

            return true;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Looks up the displayed text for a key in the shared localisation instance.
        /// </summary>
        private static string tr(string key)
        {
            return Localisation.Instance[key];
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a menu with two empty items labelled 4mA and 20mA, and four buttons
        /// whose clicks all go to OnButtonClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.detailsPanel = new Panel();
            this.label1 = new Label();
            this.conversionLabel = new Label();
            this.selectionMenu = new MilliKControls.SelectionMenu();
            this.navigationPanel = new Panel();
            this.button4 = new MilliKControls.CommandButton();
            this.button3 = new MilliKControls.CommandButton();
            this.button2 = new MilliKControls.CommandButton();
            this.button1 = new MilliKControls.CommandButton();
            this.detailsPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailsPanel
            // 
            this.detailsPanel.BackColor = Color.White;
            this.detailsPanel.Controls.Add(this.label1);
            this.detailsPanel.Controls.Add(this.conversionLabel);
            this.detailsPanel.Controls.Add(this.selectionMenu);
            this.detailsPanel.Dock = DockStyle.Fill;
            this.detailsPanel.Location = new Point(0, 0);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new Size(320, 193);
            // 
            // label1
            // 
            this.label1.Location = new Point(127, 48);
            this.label1.Name = "label1";
            this.label1.Size = new Size(112, 20);
            this.label1.Text = "Temperature / °C";
            // 
            // conversionLabel
            // 
            this.conversionLabel.Location = new Point(16, 13);
            this.conversionLabel.Name = "conversionLabel";
            this.conversionLabel.Size = new Size(266, 20);
            this.conversionLabel.Text = "4-20mA Temperature Linear Conversion:";
            // 
            // selectionMenu
            // 
            this.selectionMenu.BackColor = Color.White;
            this.selectionMenu.ForeColor = Color.DimGray;
            this.selectionMenu.ItemAlignment = ContentAlignment.TopCenter;
            this.selectionMenu.Items.Add("");
            this.selectionMenu.Items.Add("");
            this.selectionMenu.LabelAlignment = ContentAlignment.TopLeft;
            this.selectionMenu.Labels.Add("4mA   =");
            this.selectionMenu.Labels.Add("20mA =");
            this.selectionMenu.LineThickness = 1;
            this.selectionMenu.Location = new Point(16, 71);
            this.selectionMenu.Name = "selectionMenu";
            this.selectionMenu.NextSelectionMenu = null;
            this.selectionMenu.PreviousSelectionMenu = null;
            this.selectionMenu.SelectedIndex = 0;
            this.selectionMenu.SelectedItem = "";
            this.selectionMenu.SelectedSide = 1;
            this.selectionMenu.Size = new Size(277, 44);
            this.selectionMenu.TabIndex = 0;
            this.selectionMenu.Text = "selectionMenu1";
            this.selectionMenu.ChangeSelection += new EventHandler<MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.selectionMenu.EditSelection += new EventHandler<MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // navigationPanel
            // 
            this.navigationPanel.BackColor = SystemColors.Window;
            this.navigationPanel.Controls.Add(this.button4);
            this.navigationPanel.Controls.Add(this.button3);
            this.navigationPanel.Controls.Add(this.button2);
            this.navigationPanel.Controls.Add(this.button1);
            this.navigationPanel.Dock = DockStyle.Bottom;
            this.navigationPanel.Location = new Point(0, 193);
            this.navigationPanel.Name = "navigationPanel";
            this.navigationPanel.Size = new Size(320, 22);
            // 
            // button4
            // 
            this.button4.BackColor = Color.White;
            this.button4.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button4.ForeColor = Color.Red;
            this.button4.LineThickness = 1;
            this.button4.Location = new Point(241, 1);
            this.button4.Name = "button4";
            this.button4.ReverseOnFocus = true;
            this.button4.Size = new Size(78, 20);
            this.button4.TabIndex = 16;
            this.button4.TabStop = false;
            this.button4.Text = "OK";
            this.button4.Click += new EventHandler(this.OnButtonClick);
            // 
            // button3
            // 
            this.button3.BackColor = Color.White;
            this.button3.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button3.ForeColor = Color.Red;
            this.button3.LineThickness = 1;
            this.button3.Location = new Point(161, 1);
            this.button3.Name = "button3";
            this.button3.ReverseOnFocus = false;
            this.button3.Size = new Size(78, 20);
            this.button3.TabIndex = 15;
            this.button3.TabStop = false;
            this.button3.Click += new EventHandler(this.OnButtonClick);
            // 
            // button2
            // 
            this.button2.BackColor = Color.White;
            this.button2.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button2.ForeColor = Color.Red;
            this.button2.LineThickness = 1;
            this.button2.Location = new Point(81, 1);
            this.button2.Name = "button2";
            this.button2.ReverseOnFocus = false;
            this.button2.Size = new Size(78, 20);
            this.button2.TabIndex = 14;
            this.button2.TabStop = false;
            this.button2.Click += new EventHandler(this.OnButtonClick);
            // 
            // button1
            // 
            this.button1.BackColor = Color.White;
            this.button1.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button1.ForeColor = Color.Red;
            this.button1.LineThickness = 1;
            this.button1.Location = new Point(1, 1);
            this.button1.Name = "button1";
            this.button1.ReverseOnFocus = true;
            this.button1.Size = new Size(78, 20);
            this.button1.TabIndex = 13;
            this.button1.TabStop = false;
            this.button1.Text = "Cancel";
            this.button1.Click += new EventHandler(this.OnButtonClick);
            // 
            // LinearForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.detailsPanel);
            this.Controls.Add(this.navigationPanel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "LinearForm";
            this.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.detailsPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
