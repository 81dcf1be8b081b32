namespace Garribex.MilliK.Forms
{
    partial class MultiPanel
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
            this.singleNumericPanel = new System.Windows.Forms.Panel();
            this.stdDevLabel2 = new System.Windows.Forms.Label();
            this.meanLabel2 = new System.Windows.Forms.Label();
            this.stdDevBox2 = new System.Windows.Forms.TextBox();
            this.meanBox2 = new System.Windows.Forms.TextBox();
            this.meanLabel1 = new System.Windows.Forms.Label();
            this.unitLabel2 = new System.Windows.Forms.Label();
            this.stdDevBox1 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.measurementBox1 = new System.Windows.Forms.TextBox();
            this.meanBox1 = new System.Windows.Forms.TextBox();
            this.unitLabel1 = new System.Windows.Forms.Label();
            this.measurementBox2 = new System.Windows.Forms.TextBox();
            this.tableNumericPanel = new System.Windows.Forms.Panel();
            this.table = new Garribex.MilliKControls.Table();
            this.channelSelectionButton = new Garribex.MilliKControls.SelectionButton();
            this.displaySelectionButton = new Garribex.MilliKControls.SelectionButton();
            this.saveButton = new Garribex.MilliKControls.CommandButton();
            this.clearStatisticsButton = new Garribex.MilliKControls.CommandButton();
            this.singleNumericPanel.SuspendLayout();
            this.tableNumericPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // singleNumericPanel
            // 
            this.singleNumericPanel.BackColor = System.Drawing.Color.White;
            this.singleNumericPanel.Controls.Add(this.stdDevLabel2);
            this.singleNumericPanel.Controls.Add(this.meanLabel2);
            this.singleNumericPanel.Controls.Add(this.stdDevBox2);
            this.singleNumericPanel.Controls.Add(this.meanBox2);
            this.singleNumericPanel.Controls.Add(this.meanLabel1);
            this.singleNumericPanel.Controls.Add(this.unitLabel2);
            this.singleNumericPanel.Controls.Add(this.stdDevBox1);
            this.singleNumericPanel.Controls.Add(this.label4);
            this.singleNumericPanel.Controls.Add(this.measurementBox1);
            this.singleNumericPanel.Controls.Add(this.meanBox1);
            this.singleNumericPanel.Controls.Add(this.unitLabel1);
            this.singleNumericPanel.Controls.Add(this.measurementBox2);
            this.singleNumericPanel.Location = new System.Drawing.Point(0, 40);
            this.singleNumericPanel.Name = "singleNumericPanel";
            this.singleNumericPanel.Size = new System.Drawing.Size(320, 180);
            // 
            // stdDevLabel2
            // 
            this.stdDevLabel2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.stdDevLabel2.ForeColor = System.Drawing.Color.Blue;
            this.stdDevLabel2.Location = new System.Drawing.Point(269, 146);
            this.stdDevLabel2.Name = "stdDevLabel2";
            this.stdDevLabel2.Size = new System.Drawing.Size(50, 26);
            this.stdDevLabel2.Text = "Std Dev";
            // 
            // meanLabel2
            // 
            this.meanLabel2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.meanLabel2.ForeColor = System.Drawing.Color.Blue;
            this.meanLabel2.Location = new System.Drawing.Point(109, 146);
            this.meanLabel2.Name = "meanLabel2";
            this.meanLabel2.Size = new System.Drawing.Size(46, 40);
            this.meanLabel2.Text = "Mean of 1000";
            // 
            // stdDevBox2
            // 
            this.stdDevBox2.BackColor = System.Drawing.Color.Blue;
            this.stdDevBox2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.stdDevBox2.ForeColor = System.Drawing.Color.White;
            this.stdDevBox2.Location = new System.Drawing.Point(161, 146);
            this.stdDevBox2.Name = "stdDevBox2";
            this.stdDevBox2.ReadOnly = true;
            this.stdDevBox2.Size = new System.Drawing.Size(100, 26);
            this.stdDevBox2.TabIndex = 20;
            this.stdDevBox2.TabStop = false;
            // 
            // meanBox2
            // 
            this.meanBox2.BackColor = System.Drawing.Color.Blue;
            this.meanBox2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.meanBox2.ForeColor = System.Drawing.Color.White;
            this.meanBox2.Location = new System.Drawing.Point(3, 146);
            this.meanBox2.Name = "meanBox2";
            this.meanBox2.ReadOnly = true;
            this.meanBox2.Size = new System.Drawing.Size(100, 26);
            this.meanBox2.TabIndex = 19;
            this.meanBox2.TabStop = false;
            // 
            // meanLabel1
            // 
            this.meanLabel1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.meanLabel1.ForeColor = System.Drawing.Color.Blue;
            this.meanLabel1.Location = new System.Drawing.Point(109, 57);
            this.meanLabel1.Name = "meanLabel1";
            this.meanLabel1.Size = new System.Drawing.Size(46, 35);
            this.meanLabel1.Text = "Mean of 1000";
            // 
            // unitLabel2
            // 
            this.unitLabel2.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
            this.unitLabel2.ForeColor = System.Drawing.Color.Blue;
            this.unitLabel2.Location = new System.Drawing.Point(238, 103);
            this.unitLabel2.Name = "unitLabel2";
            this.unitLabel2.Size = new System.Drawing.Size(81, 27);
            this.unitLabel2.Text = "C";
            // 
            // stdDevBox1
            // 
            this.stdDevBox1.BackColor = System.Drawing.Color.Blue;
            this.stdDevBox1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.stdDevBox1.ForeColor = System.Drawing.Color.White;
            this.stdDevBox1.Location = new System.Drawing.Point(161, 57);
            this.stdDevBox1.Name = "stdDevBox1";
            this.stdDevBox1.ReadOnly = true;
            this.stdDevBox1.Size = new System.Drawing.Size(100, 26);
            this.stdDevBox1.TabIndex = 17;
            this.stdDevBox1.TabStop = false;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.ForeColor = System.Drawing.Color.Blue;
            this.label4.Location = new System.Drawing.Point(269, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 23);
            this.label4.Text = "Std Dev";
            // 
            // measurementBox1
            // 
            this.measurementBox1.BackColor = System.Drawing.Color.Blue;
            this.measurementBox1.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.measurementBox1.ForeColor = System.Drawing.Color.White;
            this.measurementBox1.Location = new System.Drawing.Point(3, 6);
            this.measurementBox1.Name = "measurementBox1";
            this.measurementBox1.ReadOnly = true;
            this.measurementBox1.Size = new System.Drawing.Size(224, 45);
            this.measurementBox1.TabIndex = 15;
            this.measurementBox1.TabStop = false;
            // 
            // meanBox1
            // 
            this.meanBox1.BackColor = System.Drawing.Color.Blue;
            this.meanBox1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.meanBox1.ForeColor = System.Drawing.Color.White;
            this.meanBox1.Location = new System.Drawing.Point(3, 57);
            this.meanBox1.Name = "meanBox1";
            this.meanBox1.ReadOnly = true;
            this.meanBox1.Size = new System.Drawing.Size(100, 26);
            this.meanBox1.TabIndex = 16;
            this.meanBox1.TabStop = false;
            // 
            // unitLabel1
            // 
            this.unitLabel1.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
            this.unitLabel1.ForeColor = System.Drawing.Color.Blue;
            this.unitLabel1.Location = new System.Drawing.Point(238, 14);
            this.unitLabel1.Name = "unitLabel1";
            this.unitLabel1.Size = new System.Drawing.Size(81, 27);
            this.unitLabel1.Text = "C";
            // 
            // measurementBox2
            // 
            this.measurementBox2.BackColor = System.Drawing.Color.Blue;
            this.measurementBox2.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.measurementBox2.ForeColor = System.Drawing.Color.White;
            this.measurementBox2.Location = new System.Drawing.Point(3, 95);
            this.measurementBox2.Name = "measurementBox2";
            this.measurementBox2.ReadOnly = true;
            this.measurementBox2.Size = new System.Drawing.Size(224, 45);
            this.measurementBox2.TabIndex = 18;
            this.measurementBox2.TabStop = false;
            // 
            // tableNumericPanel
            // 
            this.tableNumericPanel.BackColor = System.Drawing.Color.White;
            this.tableNumericPanel.Controls.Add(this.table);
            this.tableNumericPanel.Location = new System.Drawing.Point(0, 40);
            this.tableNumericPanel.Name = "tableNumericPanel";
            this.tableNumericPanel.Size = new System.Drawing.Size(320, 180);
            // 
            // table
            // 
            this.table.BackColor = System.Drawing.Color.White;
            this.table.Border = 5;
            this.table.Columns = 5;
            this.table.ColumnWidthStrings.Add("30");
            this.table.ColumnWidthStrings.Add("80");
            this.table.ColumnWidthStrings.Add("35");
            this.table.ColumnWidthStrings.Add("80");
            this.table.ColumnWidthStrings.Add("80");
            this.table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.table.EqualColumnWidths = false;
            this.table.ForeColor = System.Drawing.Color.DimGray;
            this.table.Headers.Add("Ch");
            this.table.Headers.Add("Value");
            this.table.Headers.Add("Units");
            this.table.Headers.Add("Mean");
            this.table.Headers.Add("Std Dev");
            this.table.LineThickness = 1;
            this.table.Location = new System.Drawing.Point(0, 0);
            this.table.Name = "table";
            this.table.Rows = 3;
            this.table.ShowHeader = true;
            this.table.ShowLines = true;
            this.table.Size = new System.Drawing.Size(320, 180);
            this.table.TabIndex = 0;
            // 
            // channelSelectionButton
            // 
            this.channelSelectionButton.BackColor = System.Drawing.Color.DimGray;
            this.channelSelectionButton.ForeColor = System.Drawing.Color.White;
            this.channelSelectionButton.Items.Add("Channel 1");
            this.channelSelectionButton.Items.Add("Channel 2");
            this.channelSelectionButton.Items.Add("Channel 3");
            this.channelSelectionButton.LineThickness = 1;
            this.channelSelectionButton.Location = new System.Drawing.Point(26, 3);
            this.channelSelectionButton.Name = "channelSelectionButton";
            this.channelSelectionButton.ReturnChangesSelection = false;
            this.channelSelectionButton.SelectedIndex = 0;
            this.channelSelectionButton.SelectedItem = "Channel 1";
            this.channelSelectionButton.Size = new System.Drawing.Size(61, 34);
            this.channelSelectionButton.TabIndex = 0;
            this.channelSelectionButton.SelectionChanged += new System.EventHandler<Garribex.MilliKControls.SelectionChangedEventArgs>(this.OnChannelChanged);
            this.channelSelectionButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // displaySelectionButton
            // 
            this.displaySelectionButton.BackColor = System.Drawing.Color.DimGray;
            this.displaySelectionButton.ForeColor = System.Drawing.Color.White;
            this.displaySelectionButton.Items.Add("Single Channel");
            this.displaySelectionButton.Items.Add("All Channels");
            this.displaySelectionButton.LineThickness = 1;
            this.displaySelectionButton.Location = new System.Drawing.Point(93, 3);
            this.displaySelectionButton.Name = "displaySelectionButton";
            this.displaySelectionButton.ReturnChangesSelection = true;
            this.displaySelectionButton.SelectedIndex = 0;
            this.displaySelectionButton.SelectedItem = "Single Channel";
            this.displaySelectionButton.Size = new System.Drawing.Size(61, 34);
            this.displaySelectionButton.TabIndex = 1;
            this.displaySelectionButton.SelectionChanged += new System.EventHandler<Garribex.MilliKControls.SelectionChangedEventArgs>(this.OnDisplayChanged);
            this.displaySelectionButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // saveButton
            // 
            this.saveButton.BackColor = System.Drawing.Color.DimGray;
            this.saveButton.ForeColor = System.Drawing.Color.White;
            this.saveButton.LineThickness = 1;
            this.saveButton.Location = new System.Drawing.Point(227, 3);
            this.saveButton.Name = "saveButton";
            this.saveButton.ReverseOnFocus = true;
            this.saveButton.Size = new System.Drawing.Size(61, 34);
            this.saveButton.TabIndex = 3;
            this.saveButton.Text = "Start Save";
            this.saveButton.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnStartSave);
            this.saveButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // clearStatisticsButton
            // 
            this.clearStatisticsButton.BackColor = System.Drawing.Color.DimGray;
            this.clearStatisticsButton.ForeColor = System.Drawing.Color.White;
            this.clearStatisticsButton.LineThickness = 1;
            this.clearStatisticsButton.Location = new System.Drawing.Point(160, 3);
            this.clearStatisticsButton.Name = "clearStatisticsButton";
            this.clearStatisticsButton.ReverseOnFocus = true;
            this.clearStatisticsButton.Size = new System.Drawing.Size(61, 34);
            this.clearStatisticsButton.TabIndex = 2;
            this.clearStatisticsButton.Text = "Clear Statistics";
            this.clearStatisticsButton.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnClearStatistics);
            this.clearStatisticsButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // MultiPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.singleNumericPanel);
            this.Controls.Add(this.channelSelectionButton);
            this.Controls.Add(this.displaySelectionButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.clearStatisticsButton);
            this.Controls.Add(this.tableNumericPanel);
            this.Name = "MultiPanel";
            this.Size = new System.Drawing.Size(320, 220);
            this.GotFocus += new System.EventHandler(this.OnGotFocus);
            this.singleNumericPanel.ResumeLayout(false);
            this.tableNumericPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Garribex.MilliKControls.CommandButton clearStatisticsButton;
        private Garribex.MilliKControls.CommandButton saveButton;
        private Garribex.MilliKControls.SelectionButton channelSelectionButton;
        private System.Windows.Forms.Panel singleNumericPanel;
        private System.Windows.Forms.Label stdDevLabel2;
        private System.Windows.Forms.Label meanLabel2;
        private System.Windows.Forms.TextBox stdDevBox2;
        private System.Windows.Forms.TextBox meanBox2;
        private System.Windows.Forms.Label meanLabel1;
        private System.Windows.Forms.Label unitLabel2;
        private System.Windows.Forms.TextBox stdDevBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox measurementBox1;
        private System.Windows.Forms.TextBox meanBox1;
        private System.Windows.Forms.Label unitLabel1;
        private System.Windows.Forms.TextBox measurementBox2;
        private System.Windows.Forms.Panel tableNumericPanel;
        private Garribex.MilliKControls.SelectionButton displaySelectionButton;
        private Garribex.MilliKControls.Table table;
    }
}
