namespace Garribex.MilliK.Forms
{
    partial class ThermocoupleForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.coefficientsPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.coefficientsCaptionLabel = new System.Windows.Forms.Label();
            this.selectionMenu1 = new Garribex.MilliKControls.SelectionMenu();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.button3 = new Garribex.MilliKControls.CommandButton();
            this.button2 = new Garribex.MilliKControls.CommandButton();
            this.button1 = new Garribex.MilliKControls.CommandButton();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.selectionMenu = new Garribex.MilliKControls.SelectionMenu();
            this.headerLabel4 = new System.Windows.Forms.Label();
            this.headerLabel3 = new System.Windows.Forms.Label();
            this.headerLabel2 = new System.Windows.Forms.Label();
            this.headerLabel1 = new System.Windows.Forms.Label();
            this.headerCaption = new System.Windows.Forms.Label();
            this.dataPairsPanel = new System.Windows.Forms.Panel();
            this.selectionMenu2 = new Garribex.MilliKControls.SelectionMenu();
            this.selectionMenu3 = new Garribex.MilliKControls.SelectionMenu();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.coefficientsPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.dataPairsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // coefficientsPanel
            // 
            this.coefficientsPanel.BackColor = System.Drawing.Color.White;
            this.coefficientsPanel.Controls.Add(this.label1);
            this.coefficientsPanel.Controls.Add(this.coefficientsCaptionLabel);
            this.coefficientsPanel.Controls.Add(this.selectionMenu1);
            this.coefficientsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.coefficientsPanel.Location = new System.Drawing.Point(0, 0);
            this.coefficientsPanel.Name = "coefficientsPanel";
            this.coefficientsPanel.Size = new System.Drawing.Size(320, 215);
            this.coefficientsPanel.Visible = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(36, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(281, 20);
            this.label1.Text = "(E-Eref)=At+bt²+ct³      (t in °C, E in µV)";
            // 
            // coefficientsCaptionLabel
            // 
            this.coefficientsCaptionLabel.Location = new System.Drawing.Point(16, 13);
            this.coefficientsCaptionLabel.Name = "coefficientsCaptionLabel";
            this.coefficientsCaptionLabel.Size = new System.Drawing.Size(301, 20);
            this.coefficientsCaptionLabel.Text = "Thermocouple Deviation / Calibration Function:";
            // 
            // selectionMenu1
            // 
            this.selectionMenu1.BackColor = System.Drawing.Color.White;
            this.selectionMenu1.ForeColor = System.Drawing.Color.DimGray;
            this.selectionMenu1.ItemAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu1.Items.Add("");
            this.selectionMenu1.Items.Add("");
            this.selectionMenu1.Items.Add("");
            this.selectionMenu1.LabelAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.selectionMenu1.Labels.Add("a");
            this.selectionMenu1.Labels.Add("b");
            this.selectionMenu1.Labels.Add("c");
            this.selectionMenu1.LineThickness = 1;
            this.selectionMenu1.Location = new System.Drawing.Point(16, 70);
            this.selectionMenu1.Name = "selectionMenu1";
            this.selectionMenu1.NextSelectionMenu = null;
            this.selectionMenu1.PreviousSelectionMenu = null;
            this.selectionMenu1.SelectedIndex = -1;
            this.selectionMenu1.SelectedItem = null;
            this.selectionMenu1.SelectedSide = 1;
            this.selectionMenu1.Size = new System.Drawing.Size(273, 60);
            this.selectionMenu1.TabIndex = 0;
            this.selectionMenu1.Text = "selectionMenu1";
            this.selectionMenu1.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditCoefficientsSelection);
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
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.Color.White;
            this.headerPanel.Controls.Add(this.selectionMenu);
            this.headerPanel.Controls.Add(this.headerLabel4);
            this.headerPanel.Controls.Add(this.headerLabel3);
            this.headerPanel.Controls.Add(this.headerLabel2);
            this.headerPanel.Controls.Add(this.headerLabel1);
            this.headerPanel.Controls.Add(this.headerCaption);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // selectionMenu
            // 
            this.selectionMenu.BackColor = System.Drawing.Color.White;
            this.selectionMenu.ForeColor = System.Drawing.Color.DimGray;
            this.selectionMenu.ItemAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu.Items.Add("Data Pairs");
            this.selectionMenu.LabelAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.selectionMenu.LineThickness = 1;
            this.selectionMenu.Location = new System.Drawing.Point(81, 143);
            this.selectionMenu.Name = "selectionMenu";
            this.selectionMenu.NextSelectionMenu = null;
            this.selectionMenu.PreviousSelectionMenu = null;
            this.selectionMenu.SelectedIndex = 0;
            this.selectionMenu.SelectedItem = "Data Pairs";
            this.selectionMenu.SelectedSide = 1;
            this.selectionMenu.Size = new System.Drawing.Size(135, 20);
            this.selectionMenu.TabIndex = 5;
            this.selectionMenu.Text = "selectionMenu1";
            this.selectionMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelectionMenu);
            this.selectionMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelectionMenu);
            // 
            // headerLabel4
            // 
            this.headerLabel4.Location = new System.Drawing.Point(16, 114);
            this.headerLabel4.Name = "headerLabel4";
            this.headerLabel4.Size = new System.Drawing.Size(288, 16);
            this.headerLabel4.Text = "Deviation / Calibration function:";
            // 
            // headerLabel3
            // 
            this.headerLabel3.Location = new System.Drawing.Point(17, 86);
            this.headerLabel3.Name = "headerLabel3";
            this.headerLabel3.Size = new System.Drawing.Size(287, 16);
            this.headerLabel3.Text = "-200°C < T < 400 °C";
            this.headerLabel3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // headerLabel2
            // 
            this.headerLabel2.Location = new System.Drawing.Point(16, 70);
            this.headerLabel2.Name = "headerLabel2";
            this.headerLabel2.Size = new System.Drawing.Size(287, 16);
            this.headerLabel2.Text = "IEC584 (1995)";
            this.headerLabel2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // headerLabel1
            // 
            this.headerLabel1.Location = new System.Drawing.Point(16, 47);
            this.headerLabel1.Name = "headerLabel1";
            this.headerLabel1.Size = new System.Drawing.Size(287, 20);
            this.headerLabel1.Text = "Reference function:";
            // 
            // headerCaption
            // 
            this.headerCaption.Location = new System.Drawing.Point(16, 13);
            this.headerCaption.Name = "headerCaption";
            this.headerCaption.Size = new System.Drawing.Size(196, 20);
            this.headerCaption.Text = "Type T Thermocouple";
            // 
            // dataPairsPanel
            // 
            this.dataPairsPanel.BackColor = System.Drawing.Color.White;
            this.dataPairsPanel.Controls.Add(this.selectionMenu2);
            this.dataPairsPanel.Controls.Add(this.selectionMenu3);
            this.dataPairsPanel.Controls.Add(this.label4);
            this.dataPairsPanel.Controls.Add(this.label3);
            this.dataPairsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataPairsPanel.Location = new System.Drawing.Point(0, 0);
            this.dataPairsPanel.Name = "dataPairsPanel";
            this.dataPairsPanel.Size = new System.Drawing.Size(320, 215);
            this.dataPairsPanel.Visible = false;
            // 
            // selectionMenu2
            // 
            this.selectionMenu2.BackColor = System.Drawing.Color.White;
            this.selectionMenu2.EditLabels = true;
            this.selectionMenu2.ForeColor = System.Drawing.Color.DimGray;
            this.selectionMenu2.ItemAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu2.Items.Add("<new>");
            this.selectionMenu2.LabelAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu2.Labels.Add("<new>");
            this.selectionMenu2.LineThickness = 1;
            this.selectionMenu2.Location = new System.Drawing.Point(17, 32);
            this.selectionMenu2.Name = "selectionMenu2";
            this.selectionMenu2.NextSelectionMenu = this.selectionMenu3;
            this.selectionMenu2.PreviousSelectionMenu = this.selectionMenu3;
            this.selectionMenu2.SelectedIndex = -1;
            this.selectionMenu2.SelectedItem = null;
            this.selectionMenu2.SelectedSide = 1;
            this.selectionMenu2.Size = new System.Drawing.Size(291, 20);
            this.selectionMenu2.TabIndex = 0;
            this.selectionMenu2.Text = "selectionMenu2";
            this.selectionMenu2.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditNewSelection);
            // 
            // selectionMenu3
            // 
            this.selectionMenu3.BackColor = System.Drawing.Color.White;
            this.selectionMenu3.EditLabels = true;
            this.selectionMenu3.ForeColor = System.Drawing.Color.DimGray;
            this.selectionMenu3.ItemAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu3.LabelAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu3.LineThickness = 1;
            this.selectionMenu3.Location = new System.Drawing.Point(17, 58);
            this.selectionMenu3.Name = "selectionMenu3";
            this.selectionMenu3.NextSelectionMenu = this.selectionMenu2;
            this.selectionMenu3.PreviousSelectionMenu = this.selectionMenu2;
            this.selectionMenu3.SelectedIndex = -1;
            this.selectionMenu3.SelectedItem = null;
            this.selectionMenu3.SelectedSide = 1;
            this.selectionMenu3.Size = new System.Drawing.Size(291, 130);
            this.selectionMenu3.TabIndex = 2;
            this.selectionMenu3.Text = "selectionMenu3";
            this.selectionMenu3.FormatItem += new System.EventHandler<Garribex.MilliKControls.FormatItemEventArgs>(this.OnFormatExistingItem);
            this.selectionMenu3.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditExistingSelection);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(165, 13);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(138, 17);
            this.label4.Text = "E-Eref/µV";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(13, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(146, 20);
            this.label3.Text = "Temperature/°C";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ThermocoupleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.navigationPanel);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.coefficientsPanel);
            this.Controls.Add(this.dataPairsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "ThermocoupleForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.coefficientsPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.dataPairsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Garribex.MilliKControls.CommandButton button4;
        private Garribex.MilliKControls.CommandButton button3;
        private Garribex.MilliKControls.CommandButton button2;
        private System.Windows.Forms.Panel coefficientsPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label coefficientsCaptionLabel;
        private Garribex.MilliKControls.SelectionMenu selectionMenu1;
        private Garribex.MilliKControls.CommandButton button1;
        private System.Windows.Forms.Panel navigationPanel;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.Panel dataPairsPanel;
        private System.Windows.Forms.Label headerLabel1;
        private System.Windows.Forms.Label headerCaption;
        private System.Windows.Forms.Label headerLabel3;
        private System.Windows.Forms.Label headerLabel2;
        private System.Windows.Forms.Label headerLabel4;
        private Garribex.MilliKControls.SelectionMenu selectionMenu;
        private Garribex.MilliKControls.SelectionMenu selectionMenu2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private Garribex.MilliKControls.SelectionMenu selectionMenu3;
    }
}
