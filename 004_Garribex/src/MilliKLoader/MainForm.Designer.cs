namespace Garribex.MilliKLoader
{
    partial class MainForm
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
            this.spacerPanel = new System.Windows.Forms.Panel();
            this.updateText = new System.Windows.Forms.Label();
            this.yesButton = new Garribex.MilliKControls.CommandButton();
            this.titleLabel = new System.Windows.Forms.Label();
            this.noButton = new Garribex.MilliKControls.CommandButton();
            this.SuspendLayout();
            // 
            // spacerPanel
            // 
            this.spacerPanel.BackColor = System.Drawing.Color.Red;
            this.spacerPanel.Location = new System.Drawing.Point(0, 218);
            this.spacerPanel.Name = "spacerPanel";
            this.spacerPanel.Size = new System.Drawing.Size(160, 22);
            // 
            // updateText
            // 
            this.updateText.Location = new System.Drawing.Point(0, 30);
            this.updateText.Name = "updateText";
            this.updateText.Size = new System.Drawing.Size(320, 185);
            this.updateText.Text = "A software update is available\r\n     Current version: 1.0.0, 2 August 2010\r" +
                "\n     New version: 1.1.0, 2 August 2010\r\n\r\nDo you wish to update?";
            // 
            // yesButton
            // 
            this.yesButton.BackColor = System.Drawing.Color.White;
            this.yesButton.ForeColor = System.Drawing.Color.Red;
            this.yesButton.LineThickness = 1;
            this.yesButton.Location = new System.Drawing.Point(162, 218);
            this.yesButton.Name = "yesButton";
            this.yesButton.ReverseOnFocus = false;
            this.yesButton.Size = new System.Drawing.Size(78, 22);
            this.yesButton.TabIndex = 3;
            this.yesButton.Text = "Yes";
            this.yesButton.Click += new System.EventHandler(this.OnYes);
            this.yesButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.titleLabel.Location = new System.Drawing.Point(0, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(320, 30);
            this.titleLabel.Text = "Example Instruments milliK";
            // 
            // noButton
            // 
            this.noButton.BackColor = System.Drawing.Color.White;
            this.noButton.ForeColor = System.Drawing.Color.Red;
            this.noButton.LineThickness = 1;
            this.noButton.Location = new System.Drawing.Point(242, 218);
            this.noButton.Name = "noButton";
            this.noButton.ReverseOnFocus = false;
            this.noButton.Size = new System.Drawing.Size(78, 22);
            this.noButton.TabIndex = 5;
            this.noButton.Text = "No";
            this.noButton.Click += new System.EventHandler(this.OnNo);
            this.noButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.ControlBox = false;
            this.Controls.Add(this.noButton);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.yesButton);
            this.Controls.Add(this.updateText);
            this.Controls.Add(this.spacerPanel);
            this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Text = "MilliK";
            this.Load += new System.EventHandler(this.OnLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel spacerPanel;
        private System.Windows.Forms.Label updateText;
        private Garribex.MilliKControls.CommandButton yesButton;
        private System.Windows.Forms.Label titleLabel;
        private Garribex.MilliKControls.CommandButton noButton;
    }
}
