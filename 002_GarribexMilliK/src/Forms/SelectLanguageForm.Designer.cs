namespace Garribex.MilliK.Forms
{
    partial class SelectLanguageForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.commandMenu = new Garribex.MilliKControls.CommandMenu();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button1 = new Garribex.MilliKControls.CommandButton();
            this.button2 = new Garribex.MilliKControls.CommandButton();
            this.button3 = new Garribex.MilliKControls.CommandButton();
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // commandMenu
            // 
            this.commandMenu.AutoScroll = true;
            this.commandMenu.BackColor = System.Drawing.SystemColors.Window;
            this.commandMenu.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.commandMenu.ForeColor = System.Drawing.Color.DimGray;
            this.commandMenu.LineThickness = 3;
            this.commandMenu.Location = new System.Drawing.Point(29, 2);
            this.commandMenu.Name = "commandMenu";
            this.commandMenu.SelectedIndex = -1;
            this.commandMenu.SelectedItem = null;
            this.commandMenu.Size = new System.Drawing.Size(259, 143);
            this.commandMenu.TabIndex = 0;
            // 
            // navigationPanel
            // 
            this.navigationPanel.BackColor = System.Drawing.Color.White;
            this.navigationPanel.Controls.Add(this.button1);
            this.navigationPanel.Controls.Add(this.button2);
            this.navigationPanel.Controls.Add(this.button3);
            this.navigationPanel.Controls.Add(this.button4);
            this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.navigationPanel.Location = new System.Drawing.Point(0, 193);
            this.navigationPanel.Name = "navigationPanel";
            this.navigationPanel.Size = new System.Drawing.Size(320, 22);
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
            this.button1.TabIndex = 15;
            this.button1.TabStop = false;
            this.button1.Tag = System.Windows.Forms.Keys.F1;
            this.button1.Text = "Cancel";
            this.button1.Click += new System.EventHandler(this.OnButtonClick);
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
            this.button2.TabIndex = 15;
            this.button2.TabStop = false;
            this.button2.Tag = System.Windows.Forms.Keys.F2;
            this.button2.Click += new System.EventHandler(this.OnButtonClick);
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
            this.button3.Tag = System.Windows.Forms.Keys.F3;
            this.button3.Click += new System.EventHandler(this.OnButtonClick);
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
            this.button4.TabIndex = 15;
            this.button4.TabStop = false;
            this.button4.Tag = System.Windows.Forms.Keys.F4;
            this.button4.Text = "OK";
            this.button4.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // SelectLanguageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.commandMenu);
            this.Controls.Add(this.navigationPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SelectLanguageForm";
            this.Text = "SelectLanguageForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Garribex.MilliKControls.CommandMenu commandMenu;
        private System.Windows.Forms.Panel navigationPanel;
        private Garribex.MilliKControls.CommandButton button1;
        private Garribex.MilliKControls.CommandButton button2;
        private Garribex.MilliKControls.CommandButton button3;
        private Garribex.MilliKControls.CommandButton button4;
    }
}
