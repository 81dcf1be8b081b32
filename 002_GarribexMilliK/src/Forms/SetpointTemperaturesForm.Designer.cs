using Garribex.MilliKControls;
namespace Garribex.MilliK.Forms
{
    partial class SetpointTemperaturesForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.detailsPanel = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.selectionMenu1 = new Garribex.MilliKControls.SelectionMenu();
            this.selectionMenu2 = new Garribex.MilliKControls.SelectionMenu();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.button3 = new Garribex.MilliKControls.CommandButton();
            this.button2 = new Garribex.MilliKControls.CommandButton();
            this.button1 = new Garribex.MilliKControls.CommandButton();
            this.menuPanel = new System.Windows.Forms.Panel();
            this.commandMenu = new Garribex.MilliKControls.CommandMenu();
            this.label1 = new System.Windows.Forms.Label();
            this.detailsPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.menuPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailsPanel
            // 
            this.detailsPanel.BackColor = System.Drawing.Color.White;
            this.detailsPanel.Controls.Add(this.label3);
            this.detailsPanel.Controls.Add(this.label2);
            this.detailsPanel.Controls.Add(this.selectionMenu1);
            this.detailsPanel.Controls.Add(this.selectionMenu2);
            this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailsPanel.Location = new System.Drawing.Point(0, 0);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(177, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(121, 20);
            this.label3.Text = "Temperature / °C";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(64, 29);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(117, 20);
            this.label2.Text = "Time / Minutes";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // selectionMenu1
            // 
            this.selectionMenu1.BackColor = System.Drawing.Color.White;
            this.selectionMenu1.ForeColor = System.Drawing.Color.DimGray;
            this.selectionMenu1.ItemAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.selectionMenu1.Items.Add("");
            this.selectionMenu1.LabelAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.selectionMenu1.Labels.Add("Name:");
            this.selectionMenu1.LineThickness = 1;
            this.selectionMenu1.Location = new System.Drawing.Point(10, 7);
            this.selectionMenu1.Name = "selectionMenu1";
            this.selectionMenu1.NextSelectionMenu = this.selectionMenu2;
            this.selectionMenu1.PreviousSelectionMenu = this.selectionMenu2;
            this.selectionMenu1.SelectedIndex = -1;
            this.selectionMenu1.SelectedItem = null;
            this.selectionMenu1.SelectedSide = 1;
            this.selectionMenu1.Size = new System.Drawing.Size(288, 20);
            this.selectionMenu1.TabIndex = 1;
            this.selectionMenu1.Text = "selectionMenu1";
            this.selectionMenu1.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
            // 
            // selectionMenu2
            // 
            this.selectionMenu2.BackColor = System.Drawing.Color.White;
            this.selectionMenu2.EditLabels = true;
            this.selectionMenu2.ForeColor = System.Drawing.Color.DimGray;
            this.selectionMenu2.ItemAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.Items.Add("");
            this.selectionMenu2.LabelAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.Labels.Add("");
            this.selectionMenu2.LineThickness = 1;
            this.selectionMenu2.Location = new System.Drawing.Point(64, 50);
            this.selectionMenu2.Name = "selectionMenu2";
            this.selectionMenu2.NextSelectionMenu = this.selectionMenu1;
            this.selectionMenu2.PreviousSelectionMenu = this.selectionMenu1;
            this.selectionMenu2.SelectedIndex = -1;
            this.selectionMenu2.SelectedItem = null;
            this.selectionMenu2.SelectedSide = 1;
            this.selectionMenu2.Size = new System.Drawing.Size(234, 163);
            this.selectionMenu2.TabIndex = 0;
            this.selectionMenu2.Text = "selectionMenu1";
            this.selectionMenu2.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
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
            this.commandMenu.Items.Add("Create New Profile");
            this.commandMenu.Items.Add("Edit Existing Profile");
            this.commandMenu.Items.Add("Remove Profile");
            this.commandMenu.LineThickness = 3;
            this.commandMenu.Location = new System.Drawing.Point(61, 59);
            this.commandMenu.Name = "commandMenu";
            this.commandMenu.SelectedIndex = -1;
            this.commandMenu.SelectedItem = null;
            this.commandMenu.Size = new System.Drawing.Size(200, 72);
            this.commandMenu.TabIndex = 0;
            this.commandMenu.Text = "commandMenu1";
            this.commandMenu.ExecuteCommand += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnExecuteCommand);
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(115, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.Text = "Please Select";
            // 
            // SetpointTemperaturesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.navigationPanel);
            this.Controls.Add(this.detailsPanel);
            this.Controls.Add(this.menuPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "SetpointTemperaturesForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.detailsPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.menuPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel detailsPanel;
        private CommandButton button1;
        private System.Windows.Forms.Panel navigationPanel;
        private System.Windows.Forms.Panel menuPanel;
        private CommandMenu commandMenu;
        private System.Windows.Forms.Label label1;
        private SelectionMenu selectionMenu2;
        private CommandButton button4;
        private CommandButton button3;
        private CommandButton button2;
        private SelectionMenu selectionMenu1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
    }
}
