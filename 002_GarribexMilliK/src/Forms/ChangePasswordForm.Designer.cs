namespace Garribex.MilliK.Forms
{
	partial class ChangePasswordForm
	{

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.passwordPanel = new System.Windows.Forms.Panel();
			this.passwordRecoverPanel = new System.Windows.Forms.Panel();
			this.keyLabel = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.captionLabel = new System.Windows.Forms.Label();
			this.selectionMenu = new Garribex.MilliKControls.SelectionMenu();
			this.button4 = new Garribex.MilliKControls.CommandButton();
			this.navigationPanel = new System.Windows.Forms.Panel();
			this.button3 = new Garribex.MilliKControls.CommandButton();
			this.button2 = new Garribex.MilliKControls.CommandButton();
			this.button1 = new Garribex.MilliKControls.CommandButton();
			this.label1 = new System.Windows.Forms.Label();
			this.menuPanel = new System.Windows.Forms.Panel();
			this.commandMenu = new Garribex.MilliKControls.CommandMenu();
			this.passwordPanel.SuspendLayout();
			this.passwordRecoverPanel.SuspendLayout();
			this.navigationPanel.SuspendLayout();
			this.menuPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// passwordPanel
			// 
			this.passwordPanel.BackColor = System.Drawing.Color.White;
			this.passwordPanel.Controls.Add(this.passwordRecoverPanel);
			this.passwordPanel.Controls.Add(this.captionLabel);
			this.passwordPanel.Controls.Add(this.selectionMenu);
			this.passwordPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.passwordPanel.Location = new System.Drawing.Point(0, 0);
			this.passwordPanel.Name = "passwordPanel";
			this.passwordPanel.Size = new System.Drawing.Size(320, 215);
			// 
			// passwordRecoverPanel
			// 
			this.passwordRecoverPanel.BackColor = System.Drawing.Color.White;
			this.passwordRecoverPanel.Controls.Add(this.keyLabel);
			this.passwordRecoverPanel.Controls.Add(this.label2);
			this.passwordRecoverPanel.Location = new System.Drawing.Point(17, 94);
			this.passwordRecoverPanel.Name = "passwordRecoverPanel";
			this.passwordRecoverPanel.Size = new System.Drawing.Size(294, 93);
			this.passwordRecoverPanel.Visible = false;
			// 
			// keyLabel
			// 
			this.keyLabel.Location = new System.Drawing.Point(2, 76);
			this.keyLabel.Name = "keyLabel";
			this.keyLabel.Size = new System.Drawing.Size(153, 21);
			this.keyLabel.Text = "Key";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 6);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(288, 64);
			this.label2.Text = "Please call Example Instruments and quote the password recovery key below. You" +
				" will then be given a temporary password which you should enter above.";
			// 
			// captionLabel
			// 
			this.captionLabel.Location = new System.Drawing.Point(20, 13);
			this.captionLabel.Name = "captionLabel";
			this.captionLabel.Size = new System.Drawing.Size(260, 20);
			this.captionLabel.Text = "Change Password:";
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
			this.selectionMenu.Labels.Add("Old password:");
			this.selectionMenu.Labels.Add("New password:");
			this.selectionMenu.Labels.Add("Confirm password:");
			this.selectionMenu.LineThickness = 1;
			this.selectionMenu.Location = new System.Drawing.Point(16, 37);
			this.selectionMenu.Name = "selectionMenu";
			this.selectionMenu.NextSelectionMenu = null;
			this.selectionMenu.PreviousSelectionMenu = null;
			this.selectionMenu.SelectedIndex = -1;
			this.selectionMenu.SelectedItem = null;
			this.selectionMenu.SelectedSide = 1;
			this.selectionMenu.Size = new System.Drawing.Size(264, 60);
			this.selectionMenu.TabIndex = 0;
			this.selectionMenu.Text = "selectionMenu1";
			this.selectionMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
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
			this.button4.Click += new System.EventHandler(this.OnButtonClick);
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
			this.button2.ReverseOnFocus = true;
			this.button2.Size = new System.Drawing.Size(78, 20);
			this.button2.TabIndex = 14;
			this.button2.TabStop = false;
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
			this.button1.ReverseOnFocus = true;
			this.button1.Size = new System.Drawing.Size(78, 20);
			this.button1.TabIndex = 13;
			this.button1.TabStop = false;
			this.button1.Text = "Cancel";
			this.button1.Click += new System.EventHandler(this.OnButtonClick);
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.Blue;
			this.label1.Location = new System.Drawing.Point(115, 36);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 20);
			this.label1.Text = "Please Select";
			// 
			// menuPanel
			// 
			this.menuPanel.BackColor = System.Drawing.SystemColors.Window;
			this.menuPanel.Controls.Add(this.commandMenu);
			this.menuPanel.Controls.Add(this.label1);
			this.menuPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.menuPanel.Location = new System.Drawing.Point(0, 0);
			this.menuPanel.Name = "menuPanel";
			this.menuPanel.Size = new System.Drawing.Size(320, 215);
			// 
			// commandMenu
			// 
			this.commandMenu.BackColor = System.Drawing.Color.White;
			this.commandMenu.ForeColor = System.Drawing.Color.DimGray;
			this.commandMenu.Items.Add("Change Password");
			this.commandMenu.Items.Add("Change Calibration Password");
			this.commandMenu.LineThickness = 3;
			this.commandMenu.Location = new System.Drawing.Point(61, 59);
			this.commandMenu.Name = "commandMenu";
			this.commandMenu.SelectedIndex = -1;
			this.commandMenu.SelectedItem = null;
			this.commandMenu.Size = new System.Drawing.Size(200, 69);
			this.commandMenu.TabIndex = 0;
			this.commandMenu.Text = "commandMenu1";
			this.commandMenu.ExecuteCommand += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnExecuteCommand);
			// 
			// ChangePasswordForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(320, 215);
			this.ControlBox = false;
			this.Controls.Add(this.navigationPanel);
			this.Controls.Add(this.passwordPanel);
			this.Controls.Add(this.menuPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "ChangePasswordForm";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.passwordPanel.ResumeLayout(false);
			this.passwordRecoverPanel.ResumeLayout(false);
			this.navigationPanel.ResumeLayout(false);
			this.menuPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel passwordPanel;
		private Garribex.MilliKControls.SelectionMenu selectionMenu;
		private Garribex.MilliKControls.CommandButton button4;
		private System.Windows.Forms.Panel navigationPanel;
		private Garribex.MilliKControls.CommandButton button3;
		private Garribex.MilliKControls.CommandButton button2;
		private Garribex.MilliKControls.CommandButton button1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel menuPanel;
		private Garribex.MilliKControls.CommandMenu commandMenu;
		private System.Windows.Forms.Label captionLabel;
		private System.Windows.Forms.Panel passwordRecoverPanel;
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.Label label2;
	}
}
