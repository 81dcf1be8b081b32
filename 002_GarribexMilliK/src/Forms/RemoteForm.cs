/*
 * Fills the screen with a notice that remote mode is active and offers a single working way out.
 * Pressing F1, or the first button whose Tag is F1, calls OnLocal. OnLocal tells the command
 * handler to force local mode, calls Wrapper.SetLocal and closes the form with a Cancel result.
 * The other three buttons carry F2 to F4 tags, which OnKeyDown ignores. Only the constructor
 * taking a CommandHandler stores one, and it chains to the parameterless constructor so layout,
 * translation and tags are set first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Garribex.MilliKControls;
using Garribex.MilliK.Remote;

namespace Garribex.MilliK.Forms
{
	public class RemoteForm: Form
	{
        private IContainer components;

        private Garribex.MilliKControls.CommandButton button4;
        private Garribex.MilliKControls.CommandButton button3;
        private Garribex.MilliKControls.CommandButton button2;
        private Garribex.MilliKControls.CommandButton button1;
        private Panel detailsPanel;
        private Panel navigationPanel;
        private Label label2;
        private Label label1;
        private readonly CommandHandler _commandHandler;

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
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.button3 = new Garribex.MilliKControls.CommandButton();
            this.button2 = new Garribex.MilliKControls.CommandButton();
            this.button1 = new Garribex.MilliKControls.CommandButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.detailsPanel.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailsPanel
            // 
            this.detailsPanel.BackColor = System.Drawing.Color.White;
            this.detailsPanel.Controls.Add(this.label2);
            this.detailsPanel.Controls.Add(this.label1);
            this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailsPanel.Location = new System.Drawing.Point(0, 0);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new System.Drawing.Size(320, 193);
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
            this.button4.Click += new EventHandler(OnButtonClick);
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
            this.button3.Click += new EventHandler(OnButtonClick);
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
            this.button2.Click += new EventHandler(OnButtonClick);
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
            this.button1.Text = "Local";
            this.button1.Click += new EventHandler(OnButtonClick);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(30, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(254, 56);
            this.label1.Text = "milliK is in REMOTE mode\r\nAll functions are controlled by the remote interface";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(21, 117);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(278, 35);
            this.label2.Text = "To return to normal mode, send command LOCAL or press key below";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // RemoteForm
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
            this.Name = "RemoteForm";
            this.KeyDown += new KeyEventHandler(OnKeyDown);
            this.detailsPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public RemoteForm(CommandHandler commandHandler)
            : this()
		{
			this._commandHandler = commandHandler;
		}

		public RemoteForm()
		{
			this.InitializeComponent();

			// translate form
			button1.Text = tr("Local");

			// The two translated strings are joined with a line break to keep the two-line
			// designer text.
			label1.Text = tr("milliK is in REMOTE mode") + "\r\n" +
				tr("All functions are controlled by the remote interface");
			label2.Text = tr("To return to normal mode, send command LOCAL or press key below");

            button1.Tag = Keys.F1;
            button2.Tag = Keys.F2;
            button3.Tag = Keys.F3;
            button4.Tag = Keys.F4;
        }

		private void OnKeyDown( object sender, KeyEventArgs e )
		{
            switch (e.KeyCode)
            {
            	case Keys.F1:
                    this.OnLocal();
                    break;
            }
		}

		private void OnLocal()
		{
			this._commandHandler.ForceLocal();
			Wrapper.SetLocal();
            this.DialogResult = DialogResult.Cancel;
            this.Close();
		}

		private void OnButtonClick( object sender, EventArgs e)
		{
			Control button = sender as Control;
			// Routes the click through OnKeyDown using the Keys value in the button's Tag.
			OnKeyDown( this, new KeyEventArgs((Keys)button.Tag) );
		}

        private string tr(string key)
        {
            return Localisation.Instance[key];
        }
    }
}
