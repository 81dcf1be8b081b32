/*
 * A borderless modal message box built from panels and four CommandButton controls, filled in from
 * a text, a caption, a button set and an icon choice. Each static Show overload stores the
 * caller's string table in a static field, builds the dialog, runs it modally and returns its
 * DialogResult before the form is disposed. The constructor labels only the buttons its set needs,
 * translating each label through tr and storing the matching result in the button's Tag. A click
 * on a button, or one of the keys F1 to F4, goes through OnNavigationButton, which closes the
 * dialog only when that button carries a Tag.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Garribex.MilliKControls
{
    public class WarningDialog : Form
    {        
        private WarningDialog() 
        {
            InitializeComponent();
        }

        private WarningDialog(string text, string caption, WarningDialogButtons buttons, WarningDialogIcon icon) 
        {
            InitializeComponent();
            // Any caption other than the empty string shows the caption strip, which the designer
            // leaves hidden.
            captionPanel.Visible = caption != "";
            captionLabel.Text = caption;
            textLabel.Text = text;

            // Buttons sit left to right as button1 to button4, and each set fills only some of
            // them; unfilled buttons keep a null Tag, so clicking them or pressing their key does
            // nothing. For example, YesNo labels button1 No and button4 Yes, so F1 answers No and
            // F4 answers Yes.
            switch (buttons)
            {
                case WarningDialogButtons.AbortRetryIgnore:
                    button1.Text = tr("Abort");
                    button1.Tag = System.Windows.Forms.DialogResult.Abort;
                    button1.ReverseOnFocus = true;
                    button2.Text = tr("Retry");
                    button2.Tag = System.Windows.Forms.DialogResult.Retry;
                    button2.ReverseOnFocus = true;
                    button3.Text = tr("Ignore");
                    button3.Tag = System.Windows.Forms.DialogResult.Ignore;
                    button3.ReverseOnFocus = true;
                    break;
                case WarningDialogButtons.OK:
                    button4.Text = tr("OK");
                    button4.Tag = System.Windows.Forms.DialogResult.OK;
                    button4.ReverseOnFocus = true;
                    break;
                case WarningDialogButtons.OKCancel:
                    button1.Text = tr("Cancel");
                    button1.Tag = System.Windows.Forms.DialogResult.Cancel;
                    button1.ReverseOnFocus = true;
                    button4.Text = tr("OK");
                    button4.Tag = System.Windows.Forms.DialogResult.OK;
                    button4.ReverseOnFocus = true;
                    break;
                case WarningDialogButtons.RetryCancel:
                    button1.Text = tr("Cancel");
                    button1.Tag = System.Windows.Forms.DialogResult.Cancel;
                    button1.ReverseOnFocus = true;
                    button4.Text = tr("Retry");
                    button4.Tag = System.Windows.Forms.DialogResult.Retry;
                    button4.ReverseOnFocus = true;
                    break;
                case WarningDialogButtons.YesNo:
                    button1.Text = tr("No");
                    button1.Tag = System.Windows.Forms.DialogResult.No;
                    button1.ReverseOnFocus = true;
                    button4.Text = tr("Yes");
                    button4.Tag = System.Windows.Forms.DialogResult.Yes;
                    button4.ReverseOnFocus = true;
                    break;
                case WarningDialogButtons.YesNoCancel:
                    button1.Text = tr("Cancel");
                    button1.Tag = System.Windows.Forms.DialogResult.Cancel;
                    button1.ReverseOnFocus = true;
                    button2.Text = tr("No");
                    button2.Tag = System.Windows.Forms.DialogResult.No;
                    button2.ReverseOnFocus = true;
                    button4.Text = tr("Yes");
                    button4.Tag = System.Windows.Forms.DialogResult.Yes;
                    button4.ReverseOnFocus = true;
                    break;
                // Uses the second button and reports OK as the result.
                case WarningDialogButtons.Acknowledge:
                    button2.Text = tr("Accept");
                    button2.Tag = System.Windows.Forms.DialogResult.OK;
                    button2.ReverseOnFocus = true;
                    break;
                default:
                    break;
            }
            // Each icon group picks a fixed slot of imageList, whose four icons are added in order
            // in InitializeComponent. None and unknown values leave the picture panel hidden, so
            // the docked text panel takes its width.
            switch (icon)
            {
                case WarningDialogIcon.None:
                    break;
                case WarningDialogIcon.Exclamation:
                case WarningDialogIcon.Warning:
                    picturePanel.Visible = true;
                    pictureBox.Image = imageList.Images[0];
                    break;
                case WarningDialogIcon.Error:
                case WarningDialogIcon.Hand:
                case WarningDialogIcon.Stop:
                    picturePanel.Visible = true;
                    pictureBox.Image = imageList.Images[1];
                    break;
                case WarningDialogIcon.Asterisk:
                case WarningDialogIcon.Information:
                    picturePanel.Visible = true;
                    pictureBox.Image = imageList.Images[2];
                    break;
                case WarningDialogIcon.Question:
                    picturePanel.Visible = true;
                    pictureBox.Image = imageList.Images[3];
                    break;
                default:
                    break;
            }
        }

        public static DialogResult Show(string text, Hashtable stringsTable)
        {
            strings = stringsTable;
            // Defaults to a single OK button and no icon, and the empty caption keeps the caption
            // strip hidden.
            return Show(text, "", WarningDialogButtons.OK, WarningDialogIcon.None, stringsTable);
        }

        public static DialogResult Show(string text, string caption, Hashtable stringsTable)
        {
            strings = stringsTable;
            return Show(text, caption, WarningDialogButtons.OK, WarningDialogIcon.None, stringsTable);
        }

        public static DialogResult Show(string text, string caption, WarningDialogButtons buttons, WarningDialogIcon icon, Hashtable stringsTable)
        {
            // The table must be set before the constructor runs, because every button label passes
            // through tr, which reads this static field.
            strings = stringsTable;

            // The DialogResult is read inside the using block, before the form is disposed.
            using (WarningDialog wd = new WarningDialog(text, caption, buttons, icon))
            {
                wd.ShowDialog();
                return wd.DialogResult;
            }
        }

        #region Garribex Generated Code

        #region Vars

        private IContainer components;
        private Panel mainPanel;
        private Panel navigationPanel;
        private Label captionLabel;
        private Label textLabel;
        private ImageList imageList;
        private PictureBox pictureBox;
        private Panel panel1;
        private Panel textPanel;
        private Panel captionPanel;
        private Panel picturePanel;

        private CommandButton button4;
        private CommandButton button3;
        private CommandButton button2;
        private CommandButton button1;

        /// <summary>
        /// Shared by every dialog instance, and replaced by each Show call.
        /// </summary>
        private static Hashtable strings;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarningDialog));
            this.mainPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textPanel = new System.Windows.Forms.Panel();
            this.textLabel = new System.Windows.Forms.Label();
            this.captionPanel = new System.Windows.Forms.Panel();
            this.captionLabel = new System.Windows.Forms.Label();
            this.picturePanel = new System.Windows.Forms.Panel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button4 = new CommandButton();
            this.button3 = new CommandButton();
            this.button2 = new CommandButton();
            this.button1 = new CommandButton();
            this.imageList = new System.Windows.Forms.ImageList();
            this.mainPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.textPanel.SuspendLayout();
            this.captionPanel.SuspendLayout();
            this.picturePanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.SystemColors.Window;
            this.mainPanel.Controls.Add(this.panel1);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(320, 193);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.textPanel);
            this.panel1.Controls.Add(this.captionPanel);
            this.panel1.Controls.Add(this.picturePanel);
            this.panel1.Location = new System.Drawing.Point(19, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(282, 150);
            // 
            // textPanel
            // 
            this.textPanel.BackColor = System.Drawing.Color.White;
            this.textPanel.Controls.Add(this.textLabel);
            this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textPanel.Location = new System.Drawing.Point(34, 32);
            this.textPanel.Name = "textPanel";
            this.textPanel.Size = new System.Drawing.Size(248, 118);
            // 
            // textLabel
            // 
            this.textLabel.Location = new System.Drawing.Point(6, 1);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(241, 135);
            this.textLabel.Text = "Text";
            // 
            // captionPanel
            // 
            this.captionPanel.BackColor = System.Drawing.Color.White;
            this.captionPanel.Controls.Add(this.captionLabel);
            this.captionPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.captionPanel.Location = new System.Drawing.Point(34, 0);
            this.captionPanel.Name = "captionPanel";
            this.captionPanel.Size = new System.Drawing.Size(248, 32);
            this.captionPanel.Visible = false;
            // 
            // captionLabel
            // 
            this.captionLabel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.captionLabel.Location = new System.Drawing.Point(6, 7);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(234, 20);
            this.captionLabel.Text = "Caption";
            // 
            // picturePanel
            // 
            this.picturePanel.BackColor = System.Drawing.Color.White;
            this.picturePanel.Controls.Add(this.pictureBox);
            this.picturePanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.picturePanel.Location = new System.Drawing.Point(0, 0);
            this.picturePanel.Name = "picturePanel";
            this.picturePanel.Size = new System.Drawing.Size(34, 150);
            this.picturePanel.Visible = false;
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(32, 32);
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
            this.button4.TabIndex = 12;
            this.button4.TabStop = false;
            this.button4.Clicked += new EventHandler<CommandEventArgs>(OnNavigationButton);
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
            this.button3.TabIndex = 11;
            this.button3.TabStop = false;
            this.button3.Clicked += new EventHandler<CommandEventArgs>(OnNavigationButton);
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
            this.button2.TabIndex = 10;
            this.button2.TabStop = false;
            this.button2.Clicked += new EventHandler<CommandEventArgs>(OnNavigationButton);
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
            this.button1.TabIndex = 9;
            this.button1.TabStop = false;
            this.button1.Clicked += new EventHandler<CommandEventArgs>(OnNavigationButton);
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(32, 32);
            this.imageList.Images.Clear();
            this.imageList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            this.imageList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource1"))));
            this.imageList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource2"))));
            this.imageList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource3"))));
            // 
            // WarningDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.navigationPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "WarningDialog";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
            this.mainPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.textPanel.ResumeLayout(false);
            this.captionPanel.ResumeLayout(false);
            this.picturePanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Button clicks and the function keys both arrive here. The sender's Tag, set by the
        /// constructor, becomes the DialogResult that ShowDialog returns.
        /// </summary>
        void OnNavigationButton(object sender, CommandEventArgs e)
        {
            Control c = sender as Control;

            if (c.Tag != null)
            {
                this.DialogResult = (System.Windows.Forms.DialogResult)c.Tag;
                this.Close();
            }
        }

        /// <summary>
        /// KeyPreview lets the form see keys before its child controls do. F1 to F4 press button1
        /// to button4 in screen order.
        /// </summary>
        void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch(e.KeyCode)
            {
                case System.Windows.Forms.Keys.F1:
                    OnNavigationButton(button1, new CommandEventArgs(0, ""));
                    e.Handled = true;
                    break;
                case System.Windows.Forms.Keys.F2:
                    OnNavigationButton(button2, new CommandEventArgs(1, ""));
                    e.Handled = true;
                    break;
                case System.Windows.Forms.Keys.F3:
                    OnNavigationButton(button3, new CommandEventArgs(2, ""));
                    e.Handled = true;
                    break;
                case System.Windows.Forms.Keys.F4:
                    OnNavigationButton(button4, new CommandEventArgs(3, ""));
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }
        #endregion

        #region Garribex Localisation Code

        /// <summary>
        /// Looks the key up in the static table and falls back to the key itself, so an
        /// untranslated label shows the key as written.
        /// </summary>
        string tr(string key)
        {
            if (strings.ContainsKey(key))
            {
                return (string)strings[key];
            }
            return key;
        }

        #endregion

        #endregion
    }
}
