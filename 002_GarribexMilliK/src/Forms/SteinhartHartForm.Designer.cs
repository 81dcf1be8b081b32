namespace Garribex.MilliK.Forms
{
	partial class SteinhartHartForm
	{
		private System.ComponentModel.IContainer components;
		private Garribex.MilliKControls.CommandButton button4;
		private Garribex.MilliKControls.CommandButton button2;
		private Garribex.MilliKControls.CommandButton button3;
		private System.Windows.Forms.Panel detailsPanel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label conversionLabel;
		private Garribex.MilliKControls.SelectionMenu selectionMenu;
		private System.Windows.Forms.Panel navigationPanel;
		private Garribex.MilliKControls.CommandButton button1;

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
			this.detailsPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.conversionLabel = new System.Windows.Forms.Label();
			this.selectionMenu = new Garribex.MilliKControls.SelectionMenu();
			this.navigationPanel = new System.Windows.Forms.Panel();
			this.button4 = new Garribex.MilliKControls.CommandButton();
			this.button3 = new Garribex.MilliKControls.CommandButton();
			this.button2 = new Garribex.MilliKControls.CommandButton();
			this.button1 = new Garribex.MilliKControls.CommandButton();
			this.detailsPanel.SuspendLayout();
			this.navigationPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// detailsPanel
			// 
			this.detailsPanel.BackColor = System.Drawing.Color.White;
			this.detailsPanel.Controls.Add(this.label1);
			this.detailsPanel.Controls.Add(this.conversionLabel);
			this.detailsPanel.Controls.Add(this.selectionMenu);
			this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detailsPanel.Location = new System.Drawing.Point(0, 0);
			this.detailsPanel.Name = "detailsPanel";
			this.detailsPanel.Size = new System.Drawing.Size(320, 193);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(70, 110);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(178, 20);
			this.label1.Text = "1/T = A + Bln(R)+C[In(R)]³";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// conversionLabel
			// 
			this.conversionLabel.Location = new System.Drawing.Point(16, 13);
			this.conversionLabel.Name = "conversionLabel";
			this.conversionLabel.Size = new System.Drawing.Size(186, 20);
			this.conversionLabel.Text = "Steinhart-Hart coefficients:";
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
			this.selectionMenu.Labels.Add("A        ");
			this.selectionMenu.Labels.Add("B        ");
			this.selectionMenu.Labels.Add("C        ");
			this.selectionMenu.LineThickness = 1;
			this.selectionMenu.Location = new System.Drawing.Point(16, 46);
			this.selectionMenu.MinimumLabelWidth = 40;
			this.selectionMenu.Name = "selectionMenu";
			this.selectionMenu.NextSelectionMenu = null;
			this.selectionMenu.PreviousSelectionMenu = null;
			this.selectionMenu.SelectedIndex = 0;
			this.selectionMenu.SelectedItem = "";
			this.selectionMenu.SelectedSide = 1;
			this.selectionMenu.Size = new System.Drawing.Size(266, 61);
			this.selectionMenu.TabIndex = 0;
			this.selectionMenu.Text = "selectionMenu1";
			this.selectionMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
			this.selectionMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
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
			this.button4.ReverseOnFocus = true;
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
			// SteinhartHartForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(320, 215);
			this.ControlBox = false;
			this.Controls.Add(this.detailsPanel);
			this.Controls.Add(this.navigationPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "SteinhartHartForm";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.detailsPanel.ResumeLayout(false);
			this.navigationPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
