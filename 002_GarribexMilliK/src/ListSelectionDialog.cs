/*
 * A borderless dialog that shows a caption above a ListSelectionControl, with four buttons below,
 * so the user can pick one string by keyboard or by button. Each button carries a function key in
 * its Tag, and a click is replayed through OnKeyDown, so F1 to F4 and the buttons share one
 * dispatch path. The index selected at setup is remembered and restored on Cancel. DialogResult
 * tells the caller how the dialog closed.
 */
using System.Windows.Forms;
using Garribex.MilliKControls;

namespace Garribex.MilliK
{
    public class ListSelectionDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private CommandButton button4;
        private Panel mainPanel;
        private Label captionLabel;
        private CommandButton button3;
        private CommandButton button2;
        private Panel navigationPanel;
        private CommandButton button1;
        private Garribex.MilliKControls.ListSelectionControl listSelectionControl;

        /// <summary>
        /// The selection to restore on Cancel. It is refreshed at initialisation and whenever a
        /// caller sets SelectedItem or SelectedIndex.
        /// </summary>
        private int originalSelectedIndex;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainPanel = new System.Windows.Forms.Panel();
            this.listSelectionControl = new Garribex.MilliKControls.ListSelectionControl();
            this.captionLabel = new System.Windows.Forms.Label();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.button3 = new Garribex.MilliKControls.CommandButton();
            this.button2 = new Garribex.MilliKControls.CommandButton();
            this.button1 = new Garribex.MilliKControls.CommandButton();
            this.mainPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.SystemColors.Window;
            this.mainPanel.Controls.Add(this.listSelectionControl);
            this.mainPanel.Controls.Add(this.captionLabel);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(320, 193);
            // 
            // listSelectionControl
            // 
            this.listSelectionControl.BackColor = System.Drawing.Color.White;
            this.listSelectionControl.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.listSelectionControl.ForeColor = System.Drawing.Color.DimGray;
            this.listSelectionControl.Items = new string[0];
            this.listSelectionControl.Location = new System.Drawing.Point(16, 29);
            this.listSelectionControl.Name = "listSelectionControl";
            this.listSelectionControl.Size = new System.Drawing.Size(290, 146);
            this.listSelectionControl.TabIndex = 1;
            this.listSelectionControl.DoubleClick += new System.EventHandler(this.OnDoubleClick);
            // 
            // captionLabel
            // 
            this.captionLabel.ForeColor = System.Drawing.Color.Blue;
            this.captionLabel.Location = new System.Drawing.Point(16, 6);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(290, 19);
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
            // button4
            // 
            this.button4.BackColor = System.Drawing.Color.White;
            this.button4.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button4.ForeColor = System.Drawing.Color.Red;
            this.button4.LineThickness = 1;
            this.button4.Location = new System.Drawing.Point(241, 1);
            this.button4.Name = "button4";
            this.button4.ReverseOnFocus = false;
            this.button4.Size = new System.Drawing.Size(78, 20);
            this.button4.TabIndex = 16;
            this.button4.TabStop = false;
            this.button4.Text = "OK";
            this.button4.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button3.ForeColor = System.Drawing.Color.Red;
            this.button3.LineThickness = 1;
            this.button3.Location = new System.Drawing.Point(161, 1);
            this.button3.Name = "button3";
            this.button3.ReverseOnFocus = false;
            this.button3.Size = new System.Drawing.Size(78, 20);
            this.button3.TabIndex = 15;
            this.button3.TabStop = false;
            this.button3.Text = "Page Down";
            this.button3.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button2.ForeColor = System.Drawing.Color.Red;
            this.button2.LineThickness = 1;
            this.button2.Location = new System.Drawing.Point(81, 1);
            this.button2.Name = "button2";
            this.button2.ReverseOnFocus = false;
            this.button2.Size = new System.Drawing.Size(78, 20);
            this.button2.TabIndex = 14;
            this.button2.TabStop = false;
            this.button2.Text = "Page Up";
            this.button2.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button1.ForeColor = System.Drawing.Color.Red;
            this.button1.LineThickness = 1;
            this.button1.Location = new System.Drawing.Point(1, 1);
            this.button1.Name = "button1";
            this.button1.ReverseOnFocus = false;
            this.button1.Size = new System.Drawing.Size(78, 20);
            this.button1.TabIndex = 13;
            this.button1.TabStop = false;
            this.button1.Text = "Cancel";
            this.button1.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // ListSelectionDialog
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
            this.Name = "ListSelectionDialog";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.mainPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public string[] Items
        {
            set
            {
                listSelectionControl.Items = value;
            }
            get
            {
                return listSelectionControl.Items;
            }
        }
        public string SelectedItem
        {
            set
            {
                listSelectionControl.SelectedItem = value;
                // Read back from the control rather than searched for here, so it is whatever
                // index the control chose for the item.
                originalSelectedIndex = listSelectionControl.SelectedIndex;
            }
            get
            {
                return listSelectionControl.SelectedItem;
            }
        }
        public int SelectedIndex
        {
            set
            {
                listSelectionControl.SelectedIndex = value;
                originalSelectedIndex = value;
            }
            get
            {
                return listSelectionControl.SelectedIndex;
            }
        }
        public string Caption
        {
            set
            {
                captionLabel.Text = value;
            }
            get
            {
                return captionLabel.Text;
            }
        }
        public bool Sorted
        {
            set
            {
                listSelectionControl.Sorted = value;
            }
            get
            {
                return listSelectionControl.Sorted;
            }
        }

        public ListSelectionDialog()
        {
            InitializeComponent();
            Initialise(null, null, "");
        }

        public ListSelectionDialog(string[] items)
        {
            InitializeComponent();
            Initialise(items, null, "");
        }

        public ListSelectionDialog(string[] items, string selectedItem)
        {
            InitializeComponent();
            Initialise(items, selectedItem, "");
        }

        public ListSelectionDialog(string[] items, string selectedItem, string caption)
        {
            InitializeComponent();
            Initialise(items, selectedItem, caption);
        }

        public ListSelectionDialog(string[] items, int selectedItemIndex)
        {
            InitializeComponent();
            // items must be non-null and selectedItemIndex within its bounds, or the array access
            // throws before Initialise runs.
            Initialise(items, items[selectedItemIndex], "");
        }

        public ListSelectionDialog(string[] items, int selectedItemIndex, string caption)
        {
            InitializeComponent();
            Initialise(items, items[selectedItemIndex], caption);
        }

        private void Initialise(string[] items, string selectedItem, string caption)
        {
            // Replaces the fixed English captions set in InitializeComponent with localised text.
            button4.Text = tr("OK");
            button3.Text = tr("Page Down");
            button2.Text = tr("Page Up");
            button1.Text = tr("Cancel");

            listSelectionControl.Items = items;
            listSelectionControl.SelectedItem = selectedItem;
            captionLabel.Text = caption;

            // Each tag holds the key its button stands for; OnButtonClick reads it back.
            button1.Tag = Keys.F1;
            button2.Tag = Keys.F2;
            button3.Tag = Keys.F3;
            button4.Tag = Keys.F4;

            // Captured after the items and selection are applied, so it reflects the control's
            // resulting index.
            originalSelectedIndex = listSelectionControl.SelectedIndex;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so these keys reach the form before the list control; any key not
            // listed here is left to the control.
            switch(e.KeyCode)
            {
                case Keys.F1:
                    OnCancel();
                    break;

                case Keys.PageUp:
                case Keys.F2:
                    listSelectionControl.PageUp();
                    break;

                case Keys.PageDown:
                case Keys.F3:
                    listSelectionControl.PageDown();
                    break;

                case Keys.Enter:
                case Keys.F4:
                    OnOK();
                    break;
            }
        }

        private void OnCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            // Restores the selection so a caller reading SelectedItem after Cancel sees the
            // original choice.
            listSelectionControl.SelectedIndex = originalSelectedIndex;
            this.Close();
        }

        private void OnOK()
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnButtonClick(object sender, System.EventArgs e)
        {
            Control control = sender as Control;
            // The sender's Tag must hold a Keys value, as set in Initialise.
            OnKeyDown(sender, new KeyEventArgs((Keys)control.Tag));
            // Returns focus to the list after a button press.
            listSelectionControl.Focus();
        }

        private void OnDoubleClick(object sender, System.EventArgs e)
        {
            OnOK();
        }

        private string tr(string key)
        {
            return Localisation.Instance[key];
        }
    }
}
