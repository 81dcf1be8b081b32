/*
 * Edits the instrument's network settings: the address type (Static or Dynamic), and four 0 to 255
 * octets each for the IP address and the subnet mask. The constructor builds the controls,
 * translates their texts, tags the four buttons with F1 to F4 and loads the stored values through
 * BeginEdit. Clicks are turned into key presses, so mouse and keyboard share OnKeyDown: F1
 * cancels, and F4 shows a notice, then saves through EndEdit and closes with OK. Octets are
 * changed one at a time through a NumberEntryDialog limited to 0 to 255, which keeps them
 * parseable as bytes when they are saved.
 */
using Garribex.MilliKControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;


namespace Garribex.MilliK.Forms
{
    public class NetworkSettingsForm : Form
    {
        #region Designer

        private System.ComponentModel.IContainer components = null;
        private Panel detailsPanel;
        private CommandButton button4;
        private Panel navigationPanel;
        private CommandButton button3;
        private CommandButton button2;
        private CommandButton button1;
        private SelectionMenu addressTypeMenu;
        private SelectionMenu maskMenu;
        /// <summary>
        /// addressMenu and maskMenu each hold four items, one octet per item, in the order
        /// GetAddressBytes returns them.
        /// </summary>
        private SelectionMenu addressMenu;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three menus are chained in a cycle (type, address, mask, then type again) through
        /// NextSelectionMenu and PreviousSelectionMenu. The literal items and labels set here are
        /// overwritten by the constructor's translations and by BeginEdit.
        /// </summary>
        private void InitializeComponent()
        {
            this.detailsPanel = new Panel();
            this.maskMenu = new SelectionMenu();
            this.addressTypeMenu = new SelectionMenu();
            this.addressMenu = new SelectionMenu();
            this.button4 = new CommandButton();
            this.navigationPanel = new Panel();
            this.button3 = new CommandButton();
            this.button2 = new CommandButton();
            this.button1 = new CommandButton();
            this.detailsPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailsPanel
            // 
            this.detailsPanel.BackColor = Color.White;
            this.detailsPanel.Controls.Add(this.maskMenu);
            this.detailsPanel.Controls.Add(this.addressMenu);
            this.detailsPanel.Controls.Add(this.addressTypeMenu);
            this.detailsPanel.Dock = DockStyle.Fill;
            this.detailsPanel.Location = new Point(0, 0);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new Size(320, 215);
            // 
            // maskMenu
            // 
            this.maskMenu.BackColor = Color.White;
            this.maskMenu.ForeColor = Color.DimGray;
            this.maskMenu.ItemAlignment = ContentAlignment.TopCenter;
            this.maskMenu.Items.Add("255");
            this.maskMenu.Items.Add("255");
            this.maskMenu.Items.Add("255");
            this.maskMenu.Items.Add("0");
            this.maskMenu.LabelAlignment = ContentAlignment.TopLeft;
            this.maskMenu.Labels.Add("Subnet Mask");
            this.maskMenu.Labels.Add("");
            this.maskMenu.Labels.Add("");
            this.maskMenu.LineThickness = 1;
            this.maskMenu.Location = new Point(15, 114);
            this.maskMenu.MinimumLabelWidth = 100;
            this.maskMenu.Name = "maskMenu";
            this.maskMenu.NextSelectionMenu = this.addressTypeMenu;
            this.maskMenu.PreviousSelectionMenu = this.addressMenu;
            this.maskMenu.SelectedIndex = -1;
            this.maskMenu.SelectedItem = null;
            this.maskMenu.SelectedSide = 1;
            this.maskMenu.Size = new Size(200, 74);
            this.maskMenu.TabIndex = 2;
            this.maskMenu.Text = "selectionMenu2";
            this.maskMenu.ChangeSelection += new EventHandler<SelectionChangeEventArgs>(this.OnChangeSelection);
            this.maskMenu.EditSelection += new EventHandler<SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // addressTypeMenu
            // 
            this.addressTypeMenu.BackColor = Color.White;
            this.addressTypeMenu.ForeColor = Color.DimGray;
            this.addressTypeMenu.ItemAlignment = ContentAlignment.TopCenter;
            this.addressTypeMenu.Items.Add("Static");
            this.addressTypeMenu.LabelAlignment = ContentAlignment.TopLeft;
            this.addressTypeMenu.Labels.Add("Address Type");
            this.addressTypeMenu.LineThickness = 1;
            this.addressTypeMenu.Location = new Point(15, 9);
            this.addressTypeMenu.MinimumLabelWidth = 100;
            this.addressTypeMenu.Name = "addressTypeMenu";
            this.addressTypeMenu.NextSelectionMenu = this.addressMenu;
            this.addressTypeMenu.PreviousSelectionMenu = this.maskMenu;
            this.addressTypeMenu.SelectedIndex = 0;
            this.addressTypeMenu.SelectedSide = 1;
            this.addressTypeMenu.Size = new Size(200, 20);
            this.addressTypeMenu.TabIndex = 0;
            this.addressTypeMenu.Text = "addressTypeMenu";
            this.addressTypeMenu.ChangeSelection += new EventHandler<SelectionChangeEventArgs>(this.OnChangeSelection);
            this.addressTypeMenu.EditSelection += new EventHandler<SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // addressMenu
            // 
            this.addressMenu.BackColor = Color.White;
            this.addressMenu.ForeColor = Color.DimGray;
            this.addressMenu.ItemAlignment = ContentAlignment.TopCenter;
            this.addressMenu.Items.Add("127");
            this.addressMenu.Items.Add("0");
            this.addressMenu.Items.Add("0");
            this.addressMenu.Items.Add("1");
            this.addressMenu.LabelAlignment = ContentAlignment.TopLeft;
            this.addressMenu.Labels.Add("IP Address");
            this.addressMenu.Labels.Add("");
            this.addressMenu.Labels.Add("");
            this.addressMenu.Labels.Add("");
            this.addressMenu.LineThickness = 1;
            this.addressMenu.Location = new Point(15, 34);
            this.addressMenu.MinimumLabelWidth = 100;
            this.addressMenu.Name = "addressMenu";
            this.addressMenu.NextSelectionMenu = this.maskMenu;
            this.addressMenu.PreviousSelectionMenu = this.addressTypeMenu;
            this.addressMenu.SelectedIndex = -1;
            this.addressMenu.SelectedItem = null;
            this.addressMenu.SelectedSide = 1;
            this.addressMenu.Size = new Size(200, 76);
            this.addressMenu.TabIndex = 1;
            this.addressMenu.Text = "selectionMenu2";
            this.addressMenu.ChangeSelection += new EventHandler<SelectionChangeEventArgs>(this.OnChangeSelection);
            this.addressMenu.EditSelection += new EventHandler<SelectionEditEventArgs>(this.OnEditSelection);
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
            // button3
            // 
            this.button3.BackColor = Color.White;
            this.button3.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button3.ForeColor = Color.Red;
            this.button3.LineThickness = 1;
            this.button3.Location = new Point(161, 1);
            this.button3.Name = "button3";
            this.button3.ReverseOnFocus = true;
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
            this.button2.ReverseOnFocus = true;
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
            // NetworkSettingsForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.navigationPanel);
            this.Controls.Add(this.detailsPanel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "NetworkSettingsForm";
            this.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.detailsPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: InitializeComponent must create the controls before they are
        /// translated and tagged, and BeginEdit runs last so the stored settings replace the
        /// designer's octets.
        /// </summary>
        public NetworkSettingsForm()
        {
            this.InitializeComponent();

            this.maskMenu.Labels[0] = tr("Subnet Mask");
            this.addressTypeMenu.Items[0] = tr("Static");
            this.addressTypeMenu.Labels[0] = tr("Address Type");
            this.addressMenu.Labels[0] = tr("IP Address");

            this.button4.Text = tr("OK");
            this.button1.Text = tr("Cancel");
            // Each button's Tag is the key it stands for, and OnButtonClick unboxes it to Keys, so
            // every button wired to OnButtonClick needs a Tag.
            this.button1.Tag = Keys.F1;
            this.button2.Tag = Keys.F2;
            this.button3.Tag = Keys.F3;
            this.button4.Tag = Keys.F4;
            // button2 and button3 get empty text, which also turns off their ReverseOnFocus.
            this.SetButtonText(tr("Cancel"), "", "", tr("OK"));

            this.BeginEdit();
        }


        #endregion

        /// <summary>
        /// Runs on every activation, not only the first, and re-measures all three menus, each with
        /// a Graphics created from that menu and disposed after use.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            using (Graphics graphics = this.addressTypeMenu.CreateGraphics())
                this.addressTypeMenu.DoMeasure(graphics);
            using (Graphics graphics = this.addressMenu.CreateGraphics())
                this.addressMenu.DoMeasure(graphics);
            using (Graphics graphics = this.maskMenu.CreateGraphics())
                this.maskMenu.DoMeasure(graphics);
        }

        /// <summary>
        /// Both function keys and button clicks arrive here; F2, F3 and every other key are
        /// ignored.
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

        private void OnCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OnOK()
        {
            // The notice is shown before EndEdit, so the settings are written only after the user
            // dismisses it.
            WarningDialog.Show(tr("The new IP settings will be used when milliK is next turned on. Cycle the power if you want the changes to take effect now."),
                tr("Network Settings"), WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);

            this.EndEdit();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            Control control = sender as Control;
            // The clicked button's Tag becomes the key code, so clicking Cancel behaves exactly
            // like pressing F1.
            this.OnKeyDown(this, new KeyEventArgs((Keys)control.Tag));
        }

        #region Instrument Configuration

        /// <summary>
        /// A button whose text is empty also loses ReverseOnFocus; any non-empty text turns it back
        /// on.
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
            this.button1.ReverseOnFocus = button1.Text != "";
            this.button2.ReverseOnFocus = button2.Text != "";
            this.button3.ReverseOnFocus = button3.Text != "";
            this.button4.ReverseOnFocus = button4.Text != "";
        }

        private void BeginEdit()
        {
            // Only the first four address bytes are copied into the items, with index 0 holding
            // the first octet.
            IPAddress address = NetworkSettings.ReadStaticIPAddress();
            byte[] segments = address.GetAddressBytes();
            for (int i = 0; i < 4; i++)
                this.addressMenu.Items[i] = segments[i].ToString();

            address = NetworkSettings.ReadSubnetAddress();
            segments = address.GetAddressBytes();
            for (int i = 0; i < 4; i++)
                this.maskMenu.Items[i] = segments[i].ToString();

            // Any other IP type leaves item 0 as the constructor set it, which is the translated
            // Static.
            switch (NetworkSettings.ReadIPType())
            {
                case NetworkSettings.IPType.Dynamic:
                    this.addressTypeMenu.Items[0] = tr("Dynamic");
                    break;

                case NetworkSettings.IPType.Static:
                    this.addressTypeMenu.Items[0] = tr("Static");
                    break;
            }
            this.addressTypeMenu.Refresh();
            this.addressMenu.Refresh();
            this.maskMenu.Refresh();
        }

        private void EndEdit()
        {
            // The type is decided by comparing the shown text with the translated Dynamic, so any
            // other text is saved as Static.
            if (this.addressTypeMenu.Items[0] == tr("Dynamic"))
                NetworkSettings.WriteIPType(NetworkSettings.IPType.Dynamic);
            else
                NetworkSettings.WriteIPType(NetworkSettings.IPType.Static);

            byte[] segments = new byte[4];
            for (int i = 0; i < segments.Length; i++)
                segments[i] = byte.Parse(this.addressMenu.Items[i]);
            NetworkSettings.WriteStaticIPAddress(new IPAddress(segments));

            for (int i = 0; i < segments.Length; i++)
                segments[i] = byte.Parse(this.maskMenu.Items[i]);
            NetworkSettings.WriteSubnetAddress(new IPAddress(segments));
        }

        #endregion

        #region Event Handlers

        private void OnChangeSelection(object sender, SelectionChangeEventArgs e)
        {
            // Only the address type menu reacts to a selection change, and it does so by toggling
            // between the two types.
            if (sender == this.addressTypeMenu)
                this.ChangeAddressType();
        }


        private void OnEditSelection(object sender, SelectionEditEventArgs e)
        {
            if (sender == this.addressTypeMenu)
                this.ChangeAddressType();
            else if (sender == this.addressMenu)
                this.addressMenu.Items[e.Index] = this.EditInt(addressMenu.Items[e.Index], tr("Please enter value"), "G");
            else if (sender == this.maskMenu)
                this.maskMenu.Items[e.Index] = this.EditInt(this.maskMenu.Items[e.Index], tr("Please enter value"), "G");
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Toggles the single item between the translated Dynamic and Static; any text other than
        /// Dynamic becomes Dynamic.
        /// </summary>
        private void ChangeAddressType()
        {
            if (this.addressTypeMenu.Items[0] == tr("Dynamic"))
                this.addressTypeMenu.Items[0] = tr("Static");
            else
                this.addressTypeMenu.Items[0] = tr("Dynamic");
            this.addressTypeMenu.Refresh();
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Requires text to parse as an int. On OK it returns the entered value formatted with
        /// format (with "G", for example, 192 becomes "192"); otherwise it returns the original
        /// text unchanged.
        /// </summary>
        private string EditInt(string text, string caption, string format)
        {
            using (NumberEntryDialog dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Integer))
            {
                dialog.Caption = caption;
                dialog.Format = format;
                dialog.Value = int.Parse(text);
                dialog.Minimum = 0;
                dialog.Maximum = 255;
                dialog.ShowDialog();
                return dialog.DialogResult == DialogResult.OK ? ((int)dialog.Value).ToString(format) : text;
            }
        }

        #endregion

        #region Translation

        /// <summary>
        /// Looks key up in the shared Localisation instance; the same key is used for both display
        /// and comparison.
        /// </summary>
        private string tr(string key) { return Localisation.Instance[key]; }

        #endregion
    }
}
