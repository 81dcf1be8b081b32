namespace Garribex.MilliK.Forms
{
    partial class SinglePanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.measurementBox = new System.Windows.Forms.TextBox();
            this.unitLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.channelSelectionButton = new Garribex.MilliKControls.SelectionButton();
            this.setScalesButton = new Garribex.MilliKControls.CommandButton();
            this.clearGraphButton = new Garribex.MilliKControls.CommandButton();
            this.saveButton = new Garribex.MilliKControls.CommandButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.graph = new Garribex.MilliKControls.Graph();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // measurementBox
            // 
            this.measurementBox.BackColor = System.Drawing.Color.Blue;
            this.measurementBox.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.measurementBox.ForeColor = System.Drawing.Color.White;
            this.measurementBox.Location = new System.Drawing.Point(3, 1);
            this.measurementBox.Name = "measurementBox";
            this.measurementBox.ReadOnly = true;
            this.measurementBox.Size = new System.Drawing.Size(218, 45);
            this.measurementBox.TabIndex = 5;
            this.measurementBox.TabStop = false;
            this.measurementBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // unitLabel
            // 
            this.unitLabel.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.unitLabel.ForeColor = System.Drawing.Color.Blue;
            this.unitLabel.Location = new System.Drawing.Point(226, 4);
            this.unitLabel.Name = "unitLabel";
            this.unitLabel.Size = new System.Drawing.Size(90, 42);
            this.unitLabel.Text = "Ratio";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.channelSelectionButton);
            this.panel1.Controls.Add(this.setScalesButton);
            this.panel1.Controls.Add(this.clearGraphButton);
            this.panel1.Controls.Add(this.saveButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(320, 39);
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
            this.channelSelectionButton.Size = new System.Drawing.Size(61, 34);
            this.channelSelectionButton.TabIndex = 0;
            this.channelSelectionButton.SelectionChanged += new System.EventHandler<Garribex.MilliKControls.SelectionChangedEventArgs>(this.OnChannelChanged);
            this.channelSelectionButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // setScalesButton
            // 
            this.setScalesButton.BackColor = System.Drawing.Color.DimGray;
            this.setScalesButton.ForeColor = System.Drawing.Color.White;
            this.setScalesButton.LineThickness = 1;
            this.setScalesButton.Location = new System.Drawing.Point(160, 3);
            this.setScalesButton.Name = "setScalesButton";
            this.setScalesButton.ReverseOnFocus = true;
            this.setScalesButton.Size = new System.Drawing.Size(61, 34);
            this.setScalesButton.TabIndex = 3;
            this.setScalesButton.Text = "Set   Scales";
            this.setScalesButton.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnSetScales);
            this.setScalesButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // clearGraphButton
            // 
            this.clearGraphButton.BackColor = System.Drawing.Color.DimGray;
            this.clearGraphButton.ForeColor = System.Drawing.Color.White;
            this.clearGraphButton.LineThickness = 1;
            this.clearGraphButton.Location = new System.Drawing.Point(93, 3);
            this.clearGraphButton.Name = "clearGraphButton";
            this.clearGraphButton.ReverseOnFocus = true;
            this.clearGraphButton.Size = new System.Drawing.Size(61, 34);
            this.clearGraphButton.TabIndex = 1;
            this.clearGraphButton.Text = "Clear Graph";
            this.clearGraphButton.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnClearGraph);
            this.clearGraphButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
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
            this.saveButton.TabIndex = 4;
            this.saveButton.Text = "Start Save";
            this.saveButton.Clicked += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnStartSave);
            this.saveButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.measurementBox);
            this.panel2.Controls.Add(this.unitLabel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 39);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(320, 46);
            // 
            // graph
            // 
            this.graph.AxisColour = System.Drawing.Color.Black;
            this.graph.BackColor = System.Drawing.Color.White;
            this.graph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graph.Enabled = false;
            this.graph.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular);
            this.graph.GraphScaleType = Garribex.MilliKControls.Graph.ScaleType.Automatic;
            this.graph.GraphXScale = 10;
            this.graph.GraphYScaleMaximum = 0D;
            this.graph.GraphYScaleMinimum = 0D;
            this.graph.Location = new System.Drawing.Point(0, 85);
            this.graph.Message = "";
            this.graph.Name = "graph";
            this.graph.PlotColour = System.Drawing.Color.Blue;
            this.graph.SecondsToShow = 600;
            this.graph.Size = new System.Drawing.Size(320, 108);
            this.graph.TabIndex = 0;
            this.graph.TabStop = false;
            this.graph.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // SinglePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.graph);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "SinglePanel";
            this.Size = new System.Drawing.Size(320, 193);
            this.GotFocus += new System.EventHandler(this.OnGotFocus);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox measurementBox;
        private Garribex.MilliKControls.SelectionButton channelSelectionButton;
        private System.Windows.Forms.Label unitLabel;
        private Garribex.MilliKControls.Graph graph;
        private Garribex.MilliKControls.CommandButton clearGraphButton;
        private Garribex.MilliKControls.CommandButton saveButton;
        private Garribex.MilliKControls.CommandButton setScalesButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
    }
}
