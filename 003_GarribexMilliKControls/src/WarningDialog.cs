/*
 * Shows a borderless modal message box made of panels, a text label, an optional caption and
 * picture, and four CommandButtons along the bottom. The static Show overloads store the caller's
 * string table, build the dialog, run it modally and return its DialogResult. The constructor
 * fills in the text, hides the caption when it is empty, labels buttons through tr and stores a
 * DialogResult in each used button's Tag. Clicking a button, or pressing F1 to F4 for button1 to
 * button4, sets DialogResult from that Tag and closes the form. Buttons the chosen layout does not
 * use keep a null Tag and do nothing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Garribex.MilliKControls
{
	/// <summary>
	/// WarningDialog
	/// </summary>
	public class WarningDialog : Form
    {          
		/// <summary>
		/// Shared by all instances and read by tr during construction, so each Show assigns it
		/// before creating the dialog.
		/// </summary>
		private static Hashtable strings;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Panel navigationPanel;
		private System.Windows.Forms.Label captionLabel;
		private System.Windows.Forms.Label textLabel;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel textPanel;
		private System.Windows.Forms.Panel captionPanel;
		private System.Windows.Forms.Panel picturePanel;
		/// <summary>
		/// The four slots sit left to right: button1 at x=1, button2 at 81, button3 at 161 and
		/// button4 at 241.
		/// </summary>
		private MilliKControls.CommandButton button4;
		private MilliKControls.CommandButton button3;
		private MilliKControls.CommandButton button2;
		private MilliKControls.CommandButton button1;
		
		/// <summary>
		/// The private constructor.
		/// </summary>
		WarningDialog()
		{
			// Leaves the designer defaults in place, with the caption and picture hidden and no
			// button tagged.
			InitializeComponent();
		}

		WarningDialog(string text, string caption, WarningDialogButtons buttons, WarningDialogIcon icon) 
		{
			InitializeComponent();

			// captionPanel is docked to the top and starts hidden; an empty caption keeps it
			// hidden so the text panel fills the space.
			captionPanel.Visible	= (caption != "");			
			captionLabel.Text       = caption;
			textLabel.Text          = text;

			// Chooses which slots to fill. For example, YesNo puts No on button1 (F1) and Yes on
			// button4 (F4), leaving button2 and button3 untagged.
			switch (buttons)
			{
				case WarningDialogButtons.AbortRetryIgnore:
					button1.Text		= tr("Abort");
					button1.Tag			= DialogResult.Abort;
					// The designer sets ReverseOnFocus to false; only the buttons in use are
					// switched to true.
					button1.ReverseOnFocus = true;

					button2.Text	= tr("Retry");
					button2.Tag		= DialogResult.Retry;
					button2.ReverseOnFocus = true;

					button3.Text	= tr("Ignore");
					button3.Tag		= DialogResult.Ignore;
					button3.ReverseOnFocus = true;

					break;

				case WarningDialogButtons.OK:
					button4.Text	= tr("OK");
					button4.Tag		= DialogResult.OK;
					button4.ReverseOnFocus = true;
					break;
					
				case WarningDialogButtons.OKCancel:
					button1.Text	= tr("Cancel");
					button1.Tag		= DialogResult.Cancel;
					button1.ReverseOnFocus = true;

					button4.Text	= tr("OK");
					button4.Tag		= DialogResult.OK;
					button4.ReverseOnFocus = true;

					break;

				case WarningDialogButtons.RetryCancel:
					button1.Text	= tr("Cancel");
					button1.Tag		= DialogResult.Cancel;
					button1.ReverseOnFocus = true;

					button4.Text	= tr("Retry");
					button4.Tag		= DialogResult.Retry;
					button4.ReverseOnFocus = true;

					break;

				case WarningDialogButtons.YesNo:
					button1.Text	= tr("No");
					button1.Tag		= DialogResult.No;
					button1.ReverseOnFocus = true;

					button4.Text	= tr("Yes");
					button4.Tag		= DialogResult.Yes;
					button4.ReverseOnFocus = true;

					break;

				case WarningDialogButtons.YesNoCancel:
					button1.Text	= tr("Cancel");
					button1.Tag		= DialogResult.Cancel;					
					button1.ReverseOnFocus = true;

					button2.Text	= tr("No");
					button2.Tag		= DialogResult.No;
					button2.ReverseOnFocus = true;

					button4.Text	= tr("Yes");
					button4.Tag		= DialogResult.Yes;
					button4.ReverseOnFocus = true;

					break;

				// Acknowledge uses only the second slot, which returns OK.
				case WarningDialogButtons.Acknowledge:
					button2.Text	= tr("Accept");
					button2.Tag		= DialogResult.OK;
					button2.ReverseOnFocus = true;
					break;
			}

			// -1 means no picture; other values pick an entry of imageList in the order
			// InitializeComponent added them.
			int imageIndex	= -1;
			switch (icon)
			{
				case WarningDialogIcon.None:
					imageIndex = -1;
					break;
				case WarningDialogIcon.Asterisk:
				case WarningDialogIcon.Information:
					imageIndex = 2;
					break;
				case WarningDialogIcon.Error:
				case WarningDialogIcon.Hand:
				case WarningDialogIcon.Stop:
					imageIndex = 1;
					break;
				case WarningDialogIcon.Question:
					imageIndex = 3;
					break;
				case WarningDialogIcon.Warning:
				case WarningDialogIcon.Exclamation:
					imageIndex = 0;
					break;
			}
			// picturePanel is docked left, so showing it pushes the text and caption to the right.
			if (imageIndex >= 0)
			{
				picturePanel.Visible = true;
				pictureBox.Image = imageList.Images[imageIndex];
			}
		}

		public static DialogResult Show(string text, Hashtable stringsTable)
		{
			strings = stringsTable;
			// A short form that passes an empty caption, which hides it, along with a single OK
			// button and no icon.
			return Show(text, "", WarningDialogButtons.OK, WarningDialogIcon.None, stringsTable);
		}

		public static DialogResult Show(string text, string caption, Hashtable stringsTable)
		{
			strings = stringsTable;
			return Show(text, caption, WarningDialogButtons.OK, WarningDialogIcon.None, stringsTable);
		}

		public static DialogResult Show(string text, string caption, WarningDialogButtons buttons, WarningDialogIcon icon, Hashtable stringsTable)
		{
			strings = stringsTable;			
			// The using block disposes the dialog after ShowDialog returns, so DialogResult is
			// read inside it.
			using (WarningDialog dialog = new WarningDialog(text, caption, buttons, icon))
			{
				dialog.ShowDialog();
				return dialog.DialogResult;
			}
		}


		private void OnNavigationButton(object sender, CommandEventArgs e)
		{
			// The Tag is null for buttons the chosen layout left unused, and pressing one of them
			// leaves the dialog open.
			Control c = sender as Control;
			if (c.Tag != null)
			{
				// Unboxes the DialogResult that the constructor stored, then closes the form so
				// ShowDialog returns.
				this.DialogResult = (System.Windows.Forms.DialogResult)c.Tag;
				this.Close();
			}
		}

        /// <summary>
        /// KeyPreview is set, so this runs before the focused control sees the key; the default
        /// case marks every other key as handled.
        /// </summary>
        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    {
                        OnNavigationButton(button1, new CommandEventArgs(0, ""));
                        e.Handled = true;
                    }
                    break;

                case Keys.F2:
                    {
                        OnNavigationButton(button2, new CommandEventArgs(1, ""));
                        e.Handled = true;
                    }
                    break;

                case Keys.F3:
                    {
                        OnNavigationButton(button3, new CommandEventArgs(2, ""));
                        e.Handled = true;
                    }
                    break;

                case Keys.F4:
                    {
                        OnNavigationButton(button4, new CommandEventArgs(3, ""));
                    }
                    break;

                default:
                    {
                        e.Handled = true;
                    }
                    break;
            }
        }

		/// <summary>
		/// Falls back to the key itself, so "Retry" appears as "Retry" when the table has no entry
		/// for it.
		/// </summary>
		private string tr(string key)
		{
			if (strings.ContainsKey(key))
			{
				return (string)strings[key];
			}
			return key;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposeObject )
		{
			if( disposeObject )
			{
				if( components != null )
					components.Dispose();
			}

			base.Dispose( disposeObject );
		}

		/// <summary>
		/// Builds the layout: a 320x215 client area with a 22-pixel button strip docked at the
		/// bottom and the main panel filling the rest, with the caption and picture panels hidden
		/// until the constructor shows them.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(WarningDialog));

			this.mainPanel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.textPanel = new System.Windows.Forms.Panel();
			this.textLabel = new System.Windows.Forms.Label();
			this.captionPanel = new System.Windows.Forms.Panel();
			this.captionLabel = new System.Windows.Forms.Label();
			this.picturePanel = new System.Windows.Forms.Panel();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.navigationPanel = new System.Windows.Forms.Panel();
			this.button4 = new MilliKControls.CommandButton();
			this.button3 = new MilliKControls.CommandButton();
			this.button2 = new MilliKControls.CommandButton();
			this.button1 = new MilliKControls.CommandButton();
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
			this.panel1.Size = new System.Drawing.Size(282, 167);
			// 
			// textPanel
			// 
			this.textPanel.BackColor = System.Drawing.Color.White;
			this.textPanel.Controls.Add(this.textLabel);
			this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textPanel.Location = new System.Drawing.Point(34, 32);
			this.textPanel.Name = "textPanel";
			this.textPanel.Size = new System.Drawing.Size(248, 135);
			// 
			// textLabel
			// 
			this.textLabel.Location = new System.Drawing.Point(6, 1);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(242, 135);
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
			this.captionLabel.Size = new System.Drawing.Size(258, 20);
			this.captionLabel.Text = "Caption";
			// 
			// picturePanel
			// 
			this.picturePanel.BackColor = System.Drawing.Color.White;
			this.picturePanel.Controls.Add(this.pictureBox);
			this.picturePanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.picturePanel.Location = new System.Drawing.Point(0, 0);
			this.picturePanel.Name = "picturePanel";
			this.picturePanel.Size = new System.Drawing.Size(34, 167);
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
			this.button4.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnNavigationButton);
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
			this.button3.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnNavigationButton);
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
			this.button2.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnNavigationButton);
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
			this.button1.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnNavigationButton);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(32, 32);
			this.imageList.Images.Clear();
			this.imageList.Images.Add(((System.Drawing.Icon)(resourceManager.GetObject("resource"))));
			this.imageList.Images.Add(((System.Drawing.Icon)(resourceManager.GetObject("resource1"))));
			this.imageList.Images.Add(((System.Drawing.Icon)(resourceManager.GetObject("resource2"))));
			this.imageList.Images.Add(((System.Drawing.Icon)(resourceManager.GetObject("resource3"))));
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
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.mainPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.textPanel.ResumeLayout(false);
			this.captionPanel.ResumeLayout(false);
			this.picturePanel.ResumeLayout(false);
			this.navigationPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
