namespace Garribex.MilliK.Forms
{
    partial class CalibrationForm
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.headerPanel = new System.Windows.Forms.Panel();
            this.dateLabel = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.informationMenu = new Garribex.MilliKControls.SelectionMenu();
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button3 = new Garribex.MilliKControls.CommandButton();
            this.button2 = new Garribex.MilliKControls.CommandButton();
            this.button1 = new Garribex.MilliKControls.CommandButton();
            this.label1 = new System.Windows.Forms.Label();
            this.menuPanel = new System.Windows.Forms.Panel();
            this.commandMenu = new Garribex.MilliKControls.CommandMenu();
            this.resistancePanel = new System.Windows.Forms.Panel();
            this.resistanceMenu = new Garribex.MilliKControls.SelectionMenu();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.captionLabel2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.captionLabel1 = new System.Windows.Forms.Label();
            this.voltage115mVPanel = new System.Windows.Forms.Panel();
            this.voltage115mVChannelMenu = new Garribex.MilliKControls.SelectionMenu();
            this.voltage115mVStandardsMenu = new Garribex.MilliKControls.SelectionMenu();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.progressPanel = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.label4 = new System.Windows.Forms.Label();
            this.rjPanel = new System.Windows.Forms.Panel();
            this.rjSelectionMenu1 = new Garribex.MilliKControls.SelectionMenu();
            this.rjSelectionMenu2 = new Garribex.MilliKControls.SelectionMenu();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.voltage0mVPanel = new System.Windows.Forms.Panel();
            this.voltage0mVChannelMenu = new Garribex.MilliKControls.SelectionMenu();
            this.label16 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.currentPanel = new System.Windows.Forms.Panel();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.currentCaptionLabel2 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.currentCaptionLabel1 = new System.Windows.Forms.Label();
            this.currentMenu = new Garribex.MilliKControls.SelectionMenu();
            this.headerPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.menuPanel.SuspendLayout();
            this.resistancePanel.SuspendLayout();
            this.voltage115mVPanel.SuspendLayout();
            this.progressPanel.SuspendLayout();
            this.rjPanel.SuspendLayout();
            this.voltage0mVPanel.SuspendLayout();
            this.currentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.Color.White;
            this.headerPanel.Controls.Add(this.dateLabel);
            this.headerPanel.Controls.Add(this.label23);
            this.headerPanel.Controls.Add(this.label2);
            this.headerPanel.Controls.Add(this.informationMenu);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // dateLabel
            // 
            this.dateLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.dateLabel.Location = new System.Drawing.Point(88, 37);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new System.Drawing.Size(206, 20);
            this.dateLabel.Text = "Date:";
            // 
            // label23
            // 
            this.label23.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.label23.Location = new System.Drawing.Point(15, 37);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(76, 20);
            this.label23.Text = "Date:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.Text = "Calibration";
            // 
            // informationMenu
            // 
            this.informationMenu.BackColor = System.Drawing.Color.White;
            this.informationMenu.ForeColor = System.Drawing.Color.DimGray;
            this.informationMenu.ItemAlignment = System.Drawing.ContentAlignment.BottomLeft;
			this.informationMenu.Items.Add("");
			this.informationMenu.Items.Add("");
			this.informationMenu.Items.Add("");
			this.informationMenu.Items.Add("");
            this.informationMenu.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.informationMenu.Labels.Add("Name:");
			this.informationMenu.Labels.Add("Company:");
            this.informationMenu.Labels.Add("Location:");
            this.informationMenu.Labels.Add("Room T/°C:");
            this.informationMenu.LineThickness = 1;
            this.informationMenu.Location = new System.Drawing.Point(11, 58);
            this.informationMenu.Name = "informationMenu";
            this.informationMenu.NextSelectionMenu = null;
            this.informationMenu.PreviousSelectionMenu = null;
            this.informationMenu.SelectedIndex = 0;
            this.informationMenu.SelectedItem = "";
            this.informationMenu.SelectedSide = 1;
            this.informationMenu.Size = new System.Drawing.Size(292, 88);
            this.informationMenu.TabIndex = 0;
            this.informationMenu.Text = "selectionMenu1";
            this.informationMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.informationMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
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
            this.button1.Text = "Exit";
            this.button1.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(115, 4);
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
			this.commandMenu.Items.Add("115Ω Range");
			this.commandMenu.Items.Add("460Ω Range");
			this.commandMenu.Items.Add("500kΩ Range");
			this.commandMenu.Items.Add("0mV Range");
			this.commandMenu.Items.Add("115mV Range");
			this.commandMenu.Items.Add("4-20mA Range");
            this.commandMenu.Items.Add("RJ Sensor");
            this.commandMenu.LineThickness = 3;
            this.commandMenu.Location = new System.Drawing.Point(61, 23);
            this.commandMenu.Name = "commandMenu";
            this.commandMenu.SelectedIndex = -1;
            this.commandMenu.SelectedItem = null;
            this.commandMenu.Size = new System.Drawing.Size(200, 153);
            this.commandMenu.TabIndex = 0;
            this.commandMenu.Text = "commandMenu1";
            this.commandMenu.ExecuteCommand += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnExecuteCommand);
            // 
            // resistancePanel
            // 
            this.resistancePanel.BackColor = System.Drawing.Color.White;
            this.resistancePanel.Controls.Add(this.resistanceMenu);
            this.resistancePanel.Controls.Add(this.label6);
            this.resistancePanel.Controls.Add(this.label5);
            this.resistancePanel.Controls.Add(this.captionLabel2);
            this.resistancePanel.Controls.Add(this.label3);
            this.resistancePanel.Controls.Add(this.captionLabel1);
            this.resistancePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resistancePanel.Location = new System.Drawing.Point(0, 0);
            this.resistancePanel.Name = "resistancePanel";
            this.resistancePanel.Size = new System.Drawing.Size(320, 215);
            // 
            // resistanceMenu
            // 
            this.resistanceMenu.BackColor = System.Drawing.Color.White;
            this.resistanceMenu.ForeColor = System.Drawing.Color.DimGray;
            this.resistanceMenu.ItemAlignment = System.Drawing.ContentAlignment.BottomLeft;
			this.resistanceMenu.Items.Add("");
			this.resistanceMenu.Items.Add("");
            this.resistanceMenu.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.resistanceMenu.Labels.Add("Resistor Value (Ω)");
            this.resistanceMenu.Labels.Add("Resistor S/N");
            this.resistanceMenu.LineThickness = 1;
            this.resistanceMenu.Location = new System.Drawing.Point(8, 129);
            this.resistanceMenu.Name = "resistanceMenu";
            this.resistanceMenu.NextSelectionMenu = null;
            this.resistanceMenu.PreviousSelectionMenu = null;
            this.resistanceMenu.SelectedIndex = 0;
            this.resistanceMenu.SelectedItem = "";
            this.resistanceMenu.SelectedSide = 1;
            this.resistanceMenu.Size = new System.Drawing.Size(216, 47);
            this.resistanceMenu.TabIndex = 9;
            this.resistanceMenu.Text = "selectionMenu2";
            this.resistanceMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.resistanceMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(43, 80);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(261, 36);
            this.label6.Text = "Enter details for standard and then press OK to adjust calibration:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(12, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(25, 19);
            this.label5.Text = "2.";
            // 
            // captionLabel2
            // 
            this.captionLabel2.Location = new System.Drawing.Point(43, 39);
            this.captionLabel2.Name = "captionLabel2";
            this.captionLabel2.Size = new System.Drawing.Size(247, 36);
            this.captionLabel2.Text = "Attach a nominally 100Ω Resistor to Channel 1";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 39);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(25, 19);
            this.label3.Text = "1. ";
            // 
            // captionLabel1
            // 
            this.captionLabel1.Location = new System.Drawing.Point(12, 11);
            this.captionLabel1.Name = "captionLabel1";
            this.captionLabel1.Size = new System.Drawing.Size(292, 20);
            this.captionLabel1.Text = "115Ω Range Calibration Adjustment:";
            // 
            // voltage115mVPanel
            // 
            this.voltage115mVPanel.BackColor = System.Drawing.Color.White;
            this.voltage115mVPanel.Controls.Add(this.voltage115mVChannelMenu);
            this.voltage115mVPanel.Controls.Add(this.label8);
            this.voltage115mVPanel.Controls.Add(this.label9);
            this.voltage115mVPanel.Controls.Add(this.label10);
            this.voltage115mVPanel.Controls.Add(this.voltage115mVStandardsMenu);
            this.voltage115mVPanel.Controls.Add(this.label11);
            this.voltage115mVPanel.Controls.Add(this.label7);
            this.voltage115mVPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.voltage115mVPanel.Location = new System.Drawing.Point(0, 0);
            this.voltage115mVPanel.Name = "voltage115mVPanel";
            this.voltage115mVPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // voltage115mVChannelMenu
            // 
            this.voltage115mVChannelMenu.BackColor = System.Drawing.Color.White;
            this.voltage115mVChannelMenu.ForeColor = System.Drawing.Color.DimGray;
            this.voltage115mVChannelMenu.ItemAlignment = System.Drawing.ContentAlignment.BottomLeft;
			this.voltage115mVChannelMenu.Items.Add("1");
            this.voltage115mVChannelMenu.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.voltage115mVChannelMenu.Labels.Add("Channel");
            this.voltage115mVChannelMenu.LineThickness = 1;
            this.voltage115mVChannelMenu.Location = new System.Drawing.Point(18, 34);
            this.voltage115mVChannelMenu.Name = "voltage115mVChannelMenu";
            this.voltage115mVChannelMenu.NextSelectionMenu = this.voltage115mVStandardsMenu;
            this.voltage115mVChannelMenu.PreviousSelectionMenu = this.voltage115mVStandardsMenu;
            this.voltage115mVChannelMenu.SelectedIndex = 0;
            this.voltage115mVChannelMenu.SelectedItem = "1";
            this.voltage115mVChannelMenu.SelectedSide = 1;
            this.voltage115mVChannelMenu.Size = new System.Drawing.Size(249, 20);
            this.voltage115mVChannelMenu.TabIndex = 17;
            this.voltage115mVChannelMenu.Text = "selectionMenu3";
            this.voltage115mVChannelMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.voltage115mVChannelMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // voltage115mVStandardsMenu
            // 
            this.voltage115mVStandardsMenu.BackColor = System.Drawing.Color.White;
            this.voltage115mVStandardsMenu.ForeColor = System.Drawing.Color.DimGray;
            this.voltage115mVStandardsMenu.ItemAlignment = System.Drawing.ContentAlignment.BottomLeft;
			this.voltage115mVStandardsMenu.Items.Add("");
			this.voltage115mVStandardsMenu.Items.Add("");
			this.voltage115mVStandardsMenu.Items.Add("");
            this.voltage115mVStandardsMenu.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.voltage115mVStandardsMenu.Labels.Add("Voltage Applied (mV)");
            this.voltage115mVStandardsMenu.Labels.Add("Standard S/N");
            this.voltage115mVStandardsMenu.Labels.Add("Additional Info.");
            this.voltage115mVStandardsMenu.LineThickness = 1;
            this.voltage115mVStandardsMenu.Location = new System.Drawing.Point(14, 129);
            this.voltage115mVStandardsMenu.Name = "voltage115mVStandardsMenu";
            this.voltage115mVStandardsMenu.NextSelectionMenu = this.voltage115mVChannelMenu;
            this.voltage115mVStandardsMenu.PreviousSelectionMenu = this.voltage115mVChannelMenu;
            this.voltage115mVStandardsMenu.SelectedIndex = 0;
            this.voltage115mVStandardsMenu.SelectedItem = "";
            this.voltage115mVStandardsMenu.SelectedSide = 1;
            this.voltage115mVStandardsMenu.Size = new System.Drawing.Size(249, 83);
            this.voltage115mVStandardsMenu.TabIndex = 15;
            this.voltage115mVStandardsMenu.Text = "selectionMenu3";
            this.voltage115mVStandardsMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.voltage115mVStandardsMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(18, 87);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(25, 19);
            this.label8.Text = "2.";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(49, 63);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(243, 19);
            this.label9.Text = "Apply 100mV to the selected channel";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(18, 63);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(25, 19);
            this.label10.Text = "1.";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(16, 11);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(292, 20);
            this.label11.Text = "115mV Range Calibration Adjustment:";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(49, 87);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(257, 36);
            this.label7.Text = "Enter details for standards used and then press OK to adjust calibration:";
            // 
            // progressPanel
            // 
            this.progressPanel.BackColor = System.Drawing.Color.White;
            this.progressPanel.Controls.Add(this.progressBar);
            this.progressPanel.Controls.Add(this.label4);
            this.progressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressPanel.Location = new System.Drawing.Point(0, 0);
            this.progressPanel.Name = "progressPanel";
            this.progressPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(16, 80);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(288, 20);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 55);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(242, 20);
            this.label4.Text = "Please wait, performing calibration";
            // 
            // rjPanel
            // 
            this.rjPanel.BackColor = System.Drawing.Color.White;
            this.rjPanel.Controls.Add(this.rjSelectionMenu1);
            this.rjPanel.Controls.Add(this.label17);
            this.rjPanel.Controls.Add(this.label18);
            this.rjPanel.Controls.Add(this.label19);
            this.rjPanel.Controls.Add(this.rjSelectionMenu2);
            this.rjPanel.Controls.Add(this.label13);
            this.rjPanel.Controls.Add(this.label20);
            this.rjPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rjPanel.Location = new System.Drawing.Point(0, 0);
            this.rjPanel.Name = "rjPanel";
            this.rjPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // rjSelectionMenu1
            // 
            this.rjSelectionMenu1.BackColor = System.Drawing.Color.White;
            this.rjSelectionMenu1.ForeColor = System.Drawing.Color.DimGray;
            this.rjSelectionMenu1.ItemAlignment = System.Drawing.ContentAlignment.BottomLeft;
			this.rjSelectionMenu1.Items.Add("1");
            this.rjSelectionMenu1.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.rjSelectionMenu1.Labels.Add("Channel");
            this.rjSelectionMenu1.LineThickness = 1;
            this.rjSelectionMenu1.Location = new System.Drawing.Point(13, 32);
            this.rjSelectionMenu1.Name = "rjSelectionMenu1";
            this.rjSelectionMenu1.NextSelectionMenu = this.rjSelectionMenu2;
            this.rjSelectionMenu1.PreviousSelectionMenu = this.rjSelectionMenu2;
            this.rjSelectionMenu1.SelectedIndex = 0;
            this.rjSelectionMenu1.SelectedItem = "1";
            this.rjSelectionMenu1.SelectedSide = 1;
            this.rjSelectionMenu1.Size = new System.Drawing.Size(249, 20);
            this.rjSelectionMenu1.TabIndex = 24;
            this.rjSelectionMenu1.Text = "selectionMenu3";
            this.rjSelectionMenu1.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.rjSelectionMenu1.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // rjSelectionMenu2
            // 
            this.rjSelectionMenu2.BackColor = System.Drawing.Color.White;
            this.rjSelectionMenu2.ForeColor = System.Drawing.Color.DimGray;
            this.rjSelectionMenu2.ItemAlignment = System.Drawing.ContentAlignment.BottomLeft;
			this.rjSelectionMenu2.Items.Add("");
			this.rjSelectionMenu2.Items.Add("");
			this.rjSelectionMenu2.Items.Add("");
			this.rjSelectionMenu2.Items.Add("");
            this.rjSelectionMenu2.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.rjSelectionMenu2.Labels.Add("Known Temperature");
            this.rjSelectionMenu2.Labels.Add("Thermocouple Type");
            this.rjSelectionMenu2.Labels.Add("Thermocouple S/N");
            this.rjSelectionMenu2.Labels.Add("Additional Info.");
            this.rjSelectionMenu2.LineThickness = 1;
            this.rjSelectionMenu2.Location = new System.Drawing.Point(13, 131);
            this.rjSelectionMenu2.Name = "rjSelectionMenu2";
            this.rjSelectionMenu2.NextSelectionMenu = this.rjSelectionMenu1;
            this.rjSelectionMenu2.PreviousSelectionMenu = this.rjSelectionMenu1;
            this.rjSelectionMenu2.SelectedIndex = -1;
            this.rjSelectionMenu2.SelectedItem = null;
            this.rjSelectionMenu2.SelectedSide = 1;
            this.rjSelectionMenu2.Size = new System.Drawing.Size(279, 79);
            this.rjSelectionMenu2.TabIndex = 23;
            this.rjSelectionMenu2.Text = "selectionMenu3";
            this.rjSelectionMenu2.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.rjSelectionMenu2.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(17, 91);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(25, 19);
            this.label17.Text = "2.";
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(48, 58);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(242, 31);
            this.label18.Text = "Attach a calibrated thermocouple to the selected channel";
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(17, 58);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(25, 19);
            this.label19.Text = "1.";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(48, 91);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(242, 36);
            this.label13.Text = "Enter details for standards used and then press OK to adjust calibration:";
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(15, 9);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(292, 20);
            this.label20.Text = "RJ Sensor Calibration";
            // 
            // voltage0mVPanel
            // 
            this.voltage0mVPanel.BackColor = System.Drawing.Color.White;
            this.voltage0mVPanel.Controls.Add(this.voltage0mVChannelMenu);
            this.voltage0mVPanel.Controls.Add(this.label16);
            this.voltage0mVPanel.Controls.Add(this.label14);
            this.voltage0mVPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.voltage0mVPanel.Location = new System.Drawing.Point(0, 0);
            this.voltage0mVPanel.Name = "voltage0mVPanel";
            this.voltage0mVPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // voltage0mVChannelMenu
            // 
            this.voltage0mVChannelMenu.BackColor = System.Drawing.Color.White;
            this.voltage0mVChannelMenu.ForeColor = System.Drawing.Color.DimGray;
            this.voltage0mVChannelMenu.ItemAlignment = System.Drawing.ContentAlignment.BottomLeft;
			this.voltage0mVChannelMenu.Items.Add("1");
            this.voltage0mVChannelMenu.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.voltage0mVChannelMenu.Labels.Add("Channel");
            this.voltage0mVChannelMenu.LineThickness = 1;
            this.voltage0mVChannelMenu.Location = new System.Drawing.Point(16, 43);
            this.voltage0mVChannelMenu.Name = "voltage0mVChannelMenu";
            this.voltage0mVChannelMenu.NextSelectionMenu = null;
            this.voltage0mVChannelMenu.PreviousSelectionMenu = null;
            this.voltage0mVChannelMenu.SelectedIndex = 0;
            this.voltage0mVChannelMenu.SelectedItem = "1";
            this.voltage0mVChannelMenu.SelectedSide = 1;
            this.voltage0mVChannelMenu.Size = new System.Drawing.Size(249, 20);
            this.voltage0mVChannelMenu.TabIndex = 16;
            this.voltage0mVChannelMenu.Text = "selectionMenu3";
            this.voltage0mVChannelMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.voltage0mVChannelMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(16, 16);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(223, 20);
            this.label16.Text = "0mV Range Calibration Adjustment:";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(41, 80);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(265, 60);
            this.label14.Text = "Please ensure that nothing is connected to the selected channel then press OK to " +
                "adjust calibration.";
            // 
            // currentPanel
            // 
            this.currentPanel.BackColor = System.Drawing.Color.White;
            this.currentPanel.Controls.Add(this.label21);
            this.currentPanel.Controls.Add(this.label22);
            this.currentPanel.Controls.Add(this.currentCaptionLabel2);
            this.currentPanel.Controls.Add(this.label24);
            this.currentPanel.Controls.Add(this.currentCaptionLabel1);
            this.currentPanel.Controls.Add(this.currentMenu);
            this.currentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentPanel.Location = new System.Drawing.Point(0, 0);
            this.currentPanel.Name = "currentPanel";
            this.currentPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(48, 62);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(257, 36);
            this.label21.Text = "Enter details for standards used and then press OK to adjust calibration:";
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(17, 62);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(25, 19);
            this.label22.Text = "2.";
            // 
            // currentCaptionLabel2
            // 
            this.currentCaptionLabel2.Location = new System.Drawing.Point(48, 34);
            this.currentCaptionLabel2.Name = "currentCaptionLabel2";
            this.currentCaptionLabel2.Size = new System.Drawing.Size(243, 19);
            this.currentCaptionLabel2.Text = "Apply a 9-21mA current to channel 3";
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(17, 34);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(25, 19);
            this.label24.Text = "1.";
            // 
            // currentCaptionLabel1
            // 
            this.currentCaptionLabel1.Location = new System.Drawing.Point(15, 7);
            this.currentCaptionLabel1.Name = "currentCaptionLabel1";
            this.currentCaptionLabel1.Size = new System.Drawing.Size(292, 20);
            this.currentCaptionLabel1.Text = "4-20mA Range Calibration Adjustment:";
            // 
            // currentMenu
            // 
            this.currentMenu.BackColor = System.Drawing.Color.White;
            this.currentMenu.ForeColor = System.Drawing.Color.DimGray;
            this.currentMenu.ItemAlignment = System.Drawing.ContentAlignment.BottomLeft;
			this.currentMenu.Items.Add("");
			this.currentMenu.Items.Add("");
            this.currentMenu.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.currentMenu.Labels.Add("Current Applied");
            this.currentMenu.Labels.Add("Standard S/N");
            this.currentMenu.LineThickness = 1;
            this.currentMenu.Location = new System.Drawing.Point(13, 108);
            this.currentMenu.Name = "currentMenu";
            this.currentMenu.NextSelectionMenu = null;
            this.currentMenu.PreviousSelectionMenu = null;
            this.currentMenu.SelectedIndex = 0;
            this.currentMenu.SelectedItem = "";
            this.currentMenu.SelectedSide = 1;
            this.currentMenu.Size = new System.Drawing.Size(249, 64);
            this.currentMenu.TabIndex = 23;
            this.currentMenu.Text = "selectionMenu3";
            this.currentMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // CalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.navigationPanel);
            this.Controls.Add(this.menuPanel);
            this.Controls.Add(this.currentPanel);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.progressPanel);
            this.Controls.Add(this.voltage115mVPanel);
            this.Controls.Add(this.voltage0mVPanel);
            this.Controls.Add(this.resistancePanel);
            this.Controls.Add(this.rjPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "CalibrationForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.headerPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.menuPanel.ResumeLayout(false);
            this.resistancePanel.ResumeLayout(false);
            this.voltage115mVPanel.ResumeLayout(false);
            this.progressPanel.ResumeLayout(false);
            this.rjPanel.ResumeLayout(false);
            this.voltage0mVPanel.ResumeLayout(false);
            this.currentPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel headerPanel;
        private Garribex.MilliKControls.SelectionMenu informationMenu;
        private Garribex.MilliKControls.CommandButton button4;
        private System.Windows.Forms.Panel navigationPanel;
        private Garribex.MilliKControls.CommandButton button3;
        private Garribex.MilliKControls.CommandButton button2;
        private Garribex.MilliKControls.CommandButton button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel menuPanel;
        private Garribex.MilliKControls.CommandMenu commandMenu;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel resistancePanel;
        private System.Windows.Forms.Panel voltage115mVPanel;
        private System.Windows.Forms.Panel progressPanel;
        private System.Windows.Forms.Panel rjPanel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label captionLabel1;
        private System.Windows.Forms.Label captionLabel2;
        private Garribex.MilliKControls.SelectionMenu resistanceMenu;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private Garribex.MilliKControls.SelectionMenu voltage115mVStandardsMenu;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel voltage0mVPanel;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label16;
        private Garribex.MilliKControls.SelectionMenu voltage0mVChannelMenu;
        private Garribex.MilliKControls.SelectionMenu voltage115mVChannelMenu;
        private Garribex.MilliKControls.SelectionMenu rjSelectionMenu1;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private Garribex.MilliKControls.SelectionMenu rjSelectionMenu2;
        private System.Windows.Forms.Panel currentPanel;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label currentCaptionLabel2;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label currentCaptionLabel1;
        private Garribex.MilliKControls.SelectionMenu currentMenu;
        private System.Windows.Forms.Label dateLabel;
        private System.Windows.Forms.Label label23;
    }
}
