/*
 * Shows a start-up screen with the instrument name and serial number, the software, firmware,
 * language and loader versions, and a table of detected scanners. The designer layout is built
 * first and then translated. The live values are filled in on load from SerialInterface,
 * Localisation and Instrument.Configuration. The form closes when Start is clicked or F4 is
 * pressed on the form, the button or the table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Garribex.MilliK.Forms {
    public class StartUpForm : Form {
        private System.ComponentModel.IContainer components;

        private Panel startupNavigationPanel;
        private Panel spacerPanel;
        private Garribex.MilliKControls.CommandButton startButton;
        private Label productLabel;
        private Label softwareVersionLabel;
        private Label milliscannerLabel;
        private Garribex.MilliKControls.Table scannerTable;
        private Label firmwareVersionLabel;
        private Label languageLabel;
        private Label loaderLabel;

        public StartUpForm() {
            InitializeComponent();
            // Translate must follow InitializeComponent, which creates the controls and the three
            // table headers that Translate overwrites.
            Translate();
        }

        private void Translate() {
            startButton.Text = tr("Start");
            milliscannerLabel.Text = tr("millisKanners detected:");
            scannerTable.Headers[0] = tr("channels");
            scannerTable.Headers[1] = tr("firmware");
            scannerTable.Headers[2] = tr("serial");
        }

        private void OnLoad(object sender, EventArgs e) {
            // Only Major, Minor and Build are shown.
            Version softwareVersion = Assembly.GetExecutingAssembly().GetName().Version;
            productLabel.Text = string.Format("{0} S/N: {1}", SerialInterface.Instance.InstrumentName, SerialInterface.Instance.SerialNumber);
            softwareVersionLabel.Text = string.Format(tr("software version: {0}.{1}.{2}"), softwareVersion.Major, softwareVersion.Minor, softwareVersion.Build);
            firmwareVersionLabel.Text = string.Format(tr("firmware version: {0}"), SerialInterface.Instance.FirmwareVersion);
            languageLabel.Text = string.Format(tr("language version: {0}"), Localisation.Instance.Version);
            // The loader is looked up by a relative path. A null version blanks the label instead
            // of leaving the design-time text.
            string driveLoader = @"Flashdrive\MilliKLoader.exe";
            Version loaderVersion = NativeFile.GetFileVersion(driveLoader);
            if (loaderVersion != null) {
                loaderLabel.Text = string.Format(tr("loader version: {0}.{1}.{2}"), loaderVersion.Major, loaderVersion.Minor, loaderVersion.Build);
            } else {
                loaderLabel.Text = string.Empty;
            }

            List<Instrument.MilliScanner> scanners = Instrument.Configuration.Instance.MilliScanners;
            if (scanners.Count > 0) {
                // One row per scanner. The channel column shows the first and last channel, so a
                // scanner starting at 1 with 10 channels reads 1-10.
                scannerTable.Rows = scanners.Count;
                for (int scanner = 0; scanner < scanners.Count; scanner++) {
                    Instrument.MilliScanner milliscanner = scanners[scanner];
                    scannerTable[scanner, 0] = string.Format("{0}-{1}", milliscanner.StartChannelNumber, milliscanner.StartChannelNumber + milliscanner.ChannelCount - 1);
                    scannerTable[scanner, 1] = milliscanner.FirmwareVersion;
                    scannerTable[scanner, 2] = milliscanner.SerialNumber;
                }
                // Forces the table to repaint with the new cells.
                scannerTable.Invalidate();
            } else {
                milliscannerLabel.Text = tr("millisKanners detected: none");
                scannerTable.Visible = false;
            }
        }

        private void OnStart(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// This handler is attached to the form, the Start button and the table, so F4 acts as
        /// Start whichever of them has focus.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F4) {
                OnStart(startButton, new EventArgs());
                e.Handled = true;
            }
        }

        private string tr(string key) {
            return Localisation.Instance[key];
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            using (Pen pen = new Pen(Color.Silver)) {
                // Draws a silver frame inset 4 pixels from the top and left, stopping above the
                // navigation strip at the bottom.
                e.Graphics.DrawRectangle(pen, 4, 4, this.Width - 9, this.Height - 32);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the controls are created and positioned with layout suspended, and the
        /// same key handler is attached to the form, the Start button and the table.
        /// </summary>
        private void InitializeComponent() {
            startupNavigationPanel = new System.Windows.Forms.Panel();
            startButton = new Garribex.MilliKControls.CommandButton();
            spacerPanel = new System.Windows.Forms.Panel();
            productLabel = new System.Windows.Forms.Label();
            softwareVersionLabel = new System.Windows.Forms.Label();
            milliscannerLabel = new System.Windows.Forms.Label();
            firmwareVersionLabel = new System.Windows.Forms.Label();
            scannerTable = new Garribex.MilliKControls.Table();
            languageLabel = new System.Windows.Forms.Label();
            loaderLabel = new System.Windows.Forms.Label();
            startupNavigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // startupNavigationPanel
            // 
            startupNavigationPanel.BackColor = System.Drawing.SystemColors.Window;
            startupNavigationPanel.Controls.Add(startButton);
            startupNavigationPanel.Controls.Add(spacerPanel);
            startupNavigationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            startupNavigationPanel.Location = new System.Drawing.Point(0, 193);
            startupNavigationPanel.Name = "startupNavigationPanel";
            startupNavigationPanel.Size = new System.Drawing.Size(320, 22);
            // 
            // startButton
            // 
            startButton.BackColor = System.Drawing.Color.White;
            startButton.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            startButton.ForeColor = System.Drawing.Color.Red;
            startButton.LineThickness = 1;
            startButton.Location = new System.Drawing.Point(241, 2);
            startButton.Name = "startButton";
            startButton.ReverseOnFocus = false;
            startButton.Size = new System.Drawing.Size(78, 20);
            startButton.TabIndex = 1;
            startButton.Text = "Start";
            startButton.Click += new System.EventHandler(OnStart);
            startButton.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
            // 
            // spacerPanel
            // 
            spacerPanel.BackColor = System.Drawing.Color.Red;
            spacerPanel.Location = new System.Drawing.Point(0, 2);
            spacerPanel.Name = "spacerPanel";
            spacerPanel.Size = new System.Drawing.Size(240, 20);
            // 
            // productLabel
            // 
            productLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            productLabel.Location = new System.Drawing.Point(11, 6);
            productLabel.Name = "productLabel";
            productLabel.Size = new System.Drawing.Size(293, 20);
            productLabel.Text = "milliK S/N: 10-P234";
            // 
            // softwareVersionLabel
            // 
            softwareVersionLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            softwareVersionLabel.Location = new System.Drawing.Point(11, 21);
            softwareVersionLabel.Name = "softwareVersionLabel";
            softwareVersionLabel.Size = new System.Drawing.Size(293, 20);
            softwareVersionLabel.Text = "software version: 1.23";
            // 
            // milliscannerLabel
            // 
            milliscannerLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            milliscannerLabel.Location = new System.Drawing.Point(11, 89);
            milliscannerLabel.Name = "milliscannerLabel";
            milliscannerLabel.Size = new System.Drawing.Size(293, 24);
            milliscannerLabel.Text = "millisKanners detected:";
            // 
            // firmwareVersionLabel
            // 
            firmwareVersionLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            firmwareVersionLabel.Location = new System.Drawing.Point(11, 36);
            firmwareVersionLabel.Name = "firmwareVersionLabel";
            firmwareVersionLabel.Size = new System.Drawing.Size(293, 20);
            firmwareVersionLabel.Text = "firmware version: 1.23";
            // 
            // scannerTable
            // 
            scannerTable.BackColor = System.Drawing.Color.White;
            scannerTable.Border = 2;
            scannerTable.Columns = 3;
            scannerTable.EqualColumnWidths = true;
            scannerTable.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            scannerTable.Headers.Add("channels");
            scannerTable.Headers.Add("firmware");
            scannerTable.Headers.Add("serial");
            scannerTable.LineThickness = 1;
            scannerTable.Location = new System.Drawing.Point(20, 108);
            scannerTable.Name = "scannerTable";
            scannerTable.Rows = 8;
            scannerTable.ShowHeader = true;
            scannerTable.ShowLines = false;
            scannerTable.Size = new System.Drawing.Size(272, 79);
            scannerTable.TabIndex = 15;
            scannerTable.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
            // 
            // languageLabel
            // 
            languageLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            languageLabel.Location = new System.Drawing.Point(11, 50);
            languageLabel.Name = "languageLabel";
            languageLabel.Size = new System.Drawing.Size(293, 20);
            languageLabel.Text = "language version: 1.23";
            // 
            // loaderLabel
            // 
            loaderLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            loaderLabel.Location = new System.Drawing.Point(11, 65);
            loaderLabel.Name = "loaderLabel";
            loaderLabel.Size = new System.Drawing.Size(293, 20);
            loaderLabel.Text = "loader version: 1.23";
            // 
            // StartUpForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(loaderLabel);
            this.Controls.Add(languageLabel);
            this.Controls.Add(scannerTable);
            this.Controls.Add(milliscannerLabel);
            this.Controls.Add(firmwareVersionLabel);
            this.Controls.Add(softwareVersionLabel);
            this.Controls.Add(productLabel);
            this.Controls.Add(startupNavigationPanel);
            this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StartUpForm";
            this.Text = "StartUpForm";
            this.Load += new System.EventHandler(OnLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
            startupNavigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
