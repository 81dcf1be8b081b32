using System.Windows.Forms;

namespace Garribex.MilliK
{
    partial class NumberEntryDialog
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
            this.mainPanel = new System.Windows.Forms.Panel();
            this.captionLabel = new System.Windows.Forms.Label();
            this.readoutPanel = new System.Windows.Forms.Panel();
            this.readoutLabel = new System.Windows.Forms.Label();
            this.commandButtonExp = new MilliKControls.CommandButton();
            this.commandButtonDot = new MilliKControls.CommandButton();
            this.commandButton0 = new MilliKControls.CommandButton();
            this.commandButtonMinus = new MilliKControls.CommandButton();
            this.commandButton9 = new MilliKControls.CommandButton();
            this.commandButton8 = new MilliKControls.CommandButton();
            this.commandButton7 = new MilliKControls.CommandButton();
            this.commandButton6 = new MilliKControls.CommandButton();
            this.commandButton5 = new MilliKControls.CommandButton();
            this.commandButton4 = new MilliKControls.CommandButton();
            this.commandButton3 = new MilliKControls.CommandButton();
            this.commandButton2 = new MilliKControls.CommandButton();
            this.commandButton1 = new MilliKControls.CommandButton();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button4 = new MilliKControls.CommandButton();
            this.button3 = new MilliKControls.CommandButton();
            this.button2 = new MilliKControls.CommandButton();
            this.button1 = new MilliKControls.CommandButton();
            this.mainPanel.SuspendLayout();
            this.readoutPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.SystemColors.Window;
            this.mainPanel.Controls.Add(this.captionLabel);
            this.mainPanel.Controls.Add(this.readoutPanel);
            this.mainPanel.Controls.Add(this.commandButtonExp);
            this.mainPanel.Controls.Add(this.commandButtonDot);
            this.mainPanel.Controls.Add(this.commandButton0);
            this.mainPanel.Controls.Add(this.commandButtonMinus);
            this.mainPanel.Controls.Add(this.commandButton9);
            this.mainPanel.Controls.Add(this.commandButton8);
            this.mainPanel.Controls.Add(this.commandButton7);
            this.mainPanel.Controls.Add(this.commandButton6);
            this.mainPanel.Controls.Add(this.commandButton5);
            this.mainPanel.Controls.Add(this.commandButton4);
            this.mainPanel.Controls.Add(this.commandButton3);
            this.mainPanel.Controls.Add(this.commandButton2);
            this.mainPanel.Controls.Add(this.commandButton1);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(320, 193);
            // 
            // captionLabel
            // 
            this.captionLabel.ForeColor = System.Drawing.Color.Blue;
            this.captionLabel.Location = new System.Drawing.Point(21, 5);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(296, 19);
            // 
            // readoutPanel
            // 
            this.readoutPanel.BackColor = System.Drawing.Color.Blue;
            this.readoutPanel.Controls.Add(this.readoutLabel);
            this.readoutPanel.Location = new System.Drawing.Point(21, 24);
            this.readoutPanel.Name = "readoutPanel";
            this.readoutPanel.Size = new System.Drawing.Size(216, 30);
            this.readoutPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnReadoutPanelPaint);
            // 
            // readoutLabel
            // 
            this.readoutLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.readoutLabel.ForeColor = System.Drawing.Color.White;
            this.readoutLabel.Location = new System.Drawing.Point(15, 3);
            this.readoutLabel.Name = "readoutLabel";
            this.readoutLabel.Size = new System.Drawing.Size(200, 20);
            this.readoutLabel.Text = "-1.234567890E-3";
            this.readoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // commandButtonExp
            // 
            this.commandButtonExp.BackColor = System.Drawing.Color.DimGray;
            this.commandButtonExp.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButtonExp.ForeColor = System.Drawing.Color.White;
            this.commandButtonExp.LineThickness = 1;
            this.commandButtonExp.Location = new System.Drawing.Point(90, 57);
            this.commandButtonExp.Name = "commandButtonExp";
            this.commandButtonExp.ReverseOnFocus = true;
            this.commandButtonExp.Size = new System.Drawing.Size(43, 30);
            this.commandButtonExp.TabIndex = 13;
            this.commandButtonExp.Text = "Exp";
            this.commandButtonExp.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButtonDot
            // 
            this.commandButtonDot.BackColor = System.Drawing.Color.DimGray;
            this.commandButtonDot.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButtonDot.ForeColor = System.Drawing.Color.White;
            this.commandButtonDot.LineThickness = 1;
            this.commandButtonDot.Location = new System.Drawing.Point(205, 156);
            this.commandButtonDot.Name = "commandButtonDot";
            this.commandButtonDot.ReverseOnFocus = true;
            this.commandButtonDot.Size = new System.Drawing.Size(32, 30);
            this.commandButtonDot.TabIndex = 12;
            this.commandButtonDot.Text = ".";
            this.commandButtonDot.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton0
            // 
            this.commandButton0.BackColor = System.Drawing.Color.DimGray;
            this.commandButton0.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton0.ForeColor = System.Drawing.Color.White;
            this.commandButton0.LineThickness = 1;
            this.commandButton0.Location = new System.Drawing.Point(170, 156);
            this.commandButton0.Name = "commandButton0";
            this.commandButton0.ReverseOnFocus = true;
            this.commandButton0.Size = new System.Drawing.Size(32, 30);
            this.commandButton0.TabIndex = 11;
            this.commandButton0.Text = "0";
            this.commandButton0.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButtonMinus
            // 
            this.commandButtonMinus.BackColor = System.Drawing.Color.DimGray;
            this.commandButtonMinus.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButtonMinus.ForeColor = System.Drawing.Color.White;
            this.commandButtonMinus.LineThickness = 1;
            this.commandButtonMinus.Location = new System.Drawing.Point(135, 156);
            this.commandButtonMinus.Name = "commandButtonMinus";
            this.commandButtonMinus.ReverseOnFocus = true;
            this.commandButtonMinus.Size = new System.Drawing.Size(32, 30);
            this.commandButtonMinus.TabIndex = 10;
            this.commandButtonMinus.Text = "-";
            this.commandButtonMinus.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton9
            // 
            this.commandButton9.BackColor = System.Drawing.Color.DimGray;
            this.commandButton9.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton9.ForeColor = System.Drawing.Color.White;
            this.commandButton9.LineThickness = 1;
            this.commandButton9.Location = new System.Drawing.Point(205, 123);
            this.commandButton9.Name = "commandButton9";
            this.commandButton9.ReverseOnFocus = true;
            this.commandButton9.Size = new System.Drawing.Size(32, 30);
            this.commandButton9.TabIndex = 9;
            this.commandButton9.Text = "9";
            this.commandButton9.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton8
            // 
            this.commandButton8.BackColor = System.Drawing.Color.DimGray;
            this.commandButton8.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton8.ForeColor = System.Drawing.Color.White;
            this.commandButton8.LineThickness = 1;
            this.commandButton8.Location = new System.Drawing.Point(170, 123);
            this.commandButton8.Name = "commandButton8";
            this.commandButton8.ReverseOnFocus = true;
            this.commandButton8.Size = new System.Drawing.Size(32, 30);
            this.commandButton8.TabIndex = 8;
            this.commandButton8.Text = "8";
            this.commandButton8.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton7
            // 
            this.commandButton7.BackColor = System.Drawing.Color.DimGray;
            this.commandButton7.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton7.ForeColor = System.Drawing.Color.White;
            this.commandButton7.LineThickness = 1;
            this.commandButton7.Location = new System.Drawing.Point(135, 123);
            this.commandButton7.Name = "commandButton7";
            this.commandButton7.ReverseOnFocus = true;
            this.commandButton7.Size = new System.Drawing.Size(32, 30);
            this.commandButton7.TabIndex = 7;
            this.commandButton7.Text = "7";
            this.commandButton7.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton6
            // 
            this.commandButton6.BackColor = System.Drawing.Color.DimGray;
            this.commandButton6.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton6.ForeColor = System.Drawing.Color.White;
            this.commandButton6.LineThickness = 1;
            this.commandButton6.Location = new System.Drawing.Point(205, 90);
            this.commandButton6.Name = "commandButton6";
            this.commandButton6.ReverseOnFocus = true;
            this.commandButton6.Size = new System.Drawing.Size(32, 30);
            this.commandButton6.TabIndex = 6;
            this.commandButton6.Text = "6";
            this.commandButton6.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton5
            // 
            this.commandButton5.BackColor = System.Drawing.Color.DimGray;
            this.commandButton5.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton5.ForeColor = System.Drawing.Color.White;
            this.commandButton5.LineThickness = 1;
            this.commandButton5.Location = new System.Drawing.Point(170, 90);
            this.commandButton5.Name = "commandButton5";
            this.commandButton5.ReverseOnFocus = true;
            this.commandButton5.Size = new System.Drawing.Size(32, 30);
            this.commandButton5.TabIndex = 5;
            this.commandButton5.Text = "5";
            this.commandButton5.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton4
            // 
            this.commandButton4.BackColor = System.Drawing.Color.DimGray;
            this.commandButton4.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton4.ForeColor = System.Drawing.Color.White;
            this.commandButton4.LineThickness = 1;
            this.commandButton4.Location = new System.Drawing.Point(135, 90);
            this.commandButton4.Name = "commandButton4";
            this.commandButton4.ReverseOnFocus = true;
            this.commandButton4.Size = new System.Drawing.Size(32, 30);
            this.commandButton4.TabIndex = 4;
            this.commandButton4.Text = "4";
            this.commandButton4.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton3
            // 
            this.commandButton3.BackColor = System.Drawing.Color.DimGray;
            this.commandButton3.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton3.ForeColor = System.Drawing.Color.White;
            this.commandButton3.LineThickness = 1;
            this.commandButton3.Location = new System.Drawing.Point(205, 57);
            this.commandButton3.Name = "commandButton3";
            this.commandButton3.ReverseOnFocus = true;
            this.commandButton3.Size = new System.Drawing.Size(32, 30);
            this.commandButton3.TabIndex = 3;
            this.commandButton3.Text = "3";
            this.commandButton3.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton2
            // 
            this.commandButton2.BackColor = System.Drawing.Color.DimGray;
            this.commandButton2.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton2.ForeColor = System.Drawing.Color.White;
            this.commandButton2.LineThickness = 1;
            this.commandButton2.Location = new System.Drawing.Point(170, 57);
            this.commandButton2.Name = "commandButton2";
            this.commandButton2.ReverseOnFocus = true;
            this.commandButton2.Size = new System.Drawing.Size(32, 30);
            this.commandButton2.TabIndex = 2;
            this.commandButton2.Text = "2";
            this.commandButton2.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // commandButton1
            // 
            this.commandButton1.BackColor = System.Drawing.Color.DimGray;
            this.commandButton1.Font = new System.Drawing.Font("Tahoma", 14F);
            this.commandButton1.ForeColor = System.Drawing.Color.White;
            this.commandButton1.LineThickness = 1;
            this.commandButton1.Location = new System.Drawing.Point(135, 57);
            this.commandButton1.Name = "commandButton1";
            this.commandButton1.ReverseOnFocus = true;
            this.commandButton1.Size = new System.Drawing.Size(32, 30);
            this.commandButton1.TabIndex = 1;
            this.commandButton1.Text = "1";
            this.commandButton1.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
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
            this.button4.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button4.ForeColor = System.Drawing.Color.Red;
            this.button4.LineThickness = 1;
            this.button4.Location = new System.Drawing.Point(241, 1);
            this.button4.Name = "button4";
            this.button4.ReverseOnFocus = true;
            this.button4.Size = new System.Drawing.Size(78, 20);
            this.button4.TabIndex = 16;
            this.button4.TabStop = false;
            this.button4.Text = "OK";
            this.button4.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button3.ForeColor = System.Drawing.Color.Red;
            this.button3.LineThickness = 1;
            this.button3.Location = new System.Drawing.Point(161, 1);
            this.button3.Name = "button3";
            this.button3.ReverseOnFocus = true;
            this.button3.Size = new System.Drawing.Size(78, 20);
            this.button3.TabIndex = 15;
            this.button3.TabStop = false;
            this.button3.Text = "Backspace";
            this.button3.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button2.ForeColor = System.Drawing.Color.Red;
            this.button2.LineThickness = 1;
            this.button2.Location = new System.Drawing.Point(81, 1);
            this.button2.Name = "button2";
            this.button2.ReverseOnFocus = true;
            this.button2.Size = new System.Drawing.Size(78, 20);
            this.button2.TabIndex = 14;
            this.button2.TabStop = false;
            this.button2.Text = "Clear";
            this.button2.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.ForeColor = System.Drawing.Color.Red;
            this.button1.LineThickness = 1;
            this.button1.Location = new System.Drawing.Point(1, 1);
            this.button1.Name = "button1";
            this.button1.ReverseOnFocus = true;
            this.button1.Size = new System.Drawing.Size(78, 20);
            this.button1.TabIndex = 13;
            this.button1.TabStop = false;
            this.button1.Text = "Cancel";
            this.button1.Clicked += new System.EventHandler<MilliKControls.CommandEventArgs>(this.OnButtonClick);
            // 
            // NumberEntryDialog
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
            this.Name = "NumberEntryDialog";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.mainPanel.ResumeLayout(false);
            this.readoutPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private MilliKControls.CommandButton commandButton1;
        private MilliKControls.CommandButton commandButton3;
        private MilliKControls.CommandButton commandButton2;
        private MilliKControls.CommandButton commandButtonExp;
        private MilliKControls.CommandButton commandButtonDot;
        private MilliKControls.CommandButton commandButton0;
        private MilliKControls.CommandButton commandButtonMinus;
        private MilliKControls.CommandButton commandButton9;
        private MilliKControls.CommandButton commandButton8;
        private MilliKControls.CommandButton commandButton7;
        private MilliKControls.CommandButton commandButton6;
        private MilliKControls.CommandButton commandButton5;
        private MilliKControls.CommandButton commandButton4;
        private System.Windows.Forms.Panel readoutPanel;
        private System.Windows.Forms.Label readoutLabel;
        private MilliKControls.CommandButton button4;
        private MilliKControls.CommandButton button3;
        private MilliKControls.CommandButton button2;
        private MilliKControls.CommandButton button1;
        private Label captionLabel;
        private Panel mainPanel;
        private Panel navigationPanel;
    }
}
