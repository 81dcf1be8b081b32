/*
 * Lets the user step through logged readings from a LogDataHolder, showing either one channel's
 * value with its statistics or a table of up to eight channels. The constructor loads the channel
 * names and the table, runs the channel and display handlers once, and then selects the first
 * entry. Mouse presses on the four navigation buttons become F1–F4 key events, so all navigation
 * passes through OnKeyDown and OnKeyUp. Holding Previous or Next starts a timer that switches to
 * automatic stepping after two seconds, and the step doubles every four seconds. RefreshData,
 * RefreshChanelData and RefreshStatus redraw from the shared index and mode fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using Garribex.MilliK.Logging;
using Garribex.MilliKControls;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Forms
{
    public class ReviewDataForm : Form
    {
        /// <summary>
        /// Rows in the all-channels table. It caps how many channels InitialiseTableView fills and
        /// sets the size of the channel window in RefreshData, so it must match the table's Rows
        /// setting in InitializeComponent.
        /// </summary>
        private const int _gridRowCount = 8;

        private IContainer components = null;
        private Panel navigationPanel;
        private CommandButton button1;
        private CommandButton button2;
        private CommandButton button3;
        private CommandButton button4;
        private SelectionButton channelSelectionButton;
        private SelectionButton displaySelectionButton;
        private CommandButton exitReviewButton;
        private Table allChannelsView;
        private Panel singleChannelView;
        private Label maximumLabel;
        private Label minimumLabel;
        private TextBox standardDeviationBox;
        private TextBox maximumBox;
        private Label meanLabel;
        private TextBox minimumBox;
        private Label standardDeviationLabel;
        private TextBox measurementBox;
        private TextBox meanBox;
        private Label unitLabel;
        private Label readingLabel;
        private Label statusLabel;
        private Timer timer1;

        private readonly LogDataHolder _dataHolder;
        private int _readingIndex;
        private int _channelIndex;
        /// <summary>
        /// Starts at -1 so it differs from every channel index, which forces the first all-channels
        /// refresh to rewrite every column.
        /// </summary>
        private int _lastChannelIndex = -1;

        private MultiDisplayType _displayMode;
        private readonly string _dateTimeFormat;
        private RefreshMode _refreshMode;

        /// <summary>
        /// Key currently held down. OnKeyUp resets it to F14, which serves as the "no key held"
        /// marker.
        /// </summary>
        private Keys _key;
        /// <summary>
        /// Key and time recorded when the hold timer starts. OnTimerTick only advances the hold
        /// while _key still equals _keyOnStart.
        /// </summary>
        private Keys _keyOnStart;
        private DateTime _timeOnStart;
        private DateTime _timeOfNextRefresh;
        /// <summary>
        /// Base wall-clock time and tick count from which DateTimeNow is derived.
        /// </summary>
        private DateTime _start;
        private readonly int _startTick;

        /// <summary>
        /// _refreshSpeed runs from 0 to 8, and _refreshStep is plus or minus 2 to that power.
        /// </summary>
        private int _refreshSpeed;
        private int _refreshStep;

        /// <summary>
        /// Toggled on every RefreshStatus call so the automatic-mode text blinks.
        /// </summary>
        private bool _statusFlash;

        /// <summary>
        /// Only builds the controls, with no data holder and no initial refresh.
        /// </summary>
        public ReviewDataForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run before the other calls because they write into its
        /// controls. The two handlers are called directly to fill both views for channel 0 before
        /// the first entry is shown.
        /// </summary>
        public ReviewDataForm(LogDataHolder dataHolder)
        {
            _start = DateTime.Now;
            _startTick = Environment.TickCount;
            _dataHolder = dataHolder;
            _displayMode = MultiDisplayType.SingleChannel;
            _channelIndex = 0;
            _dateTimeFormat = Configuration.Instance.DateFormat + " HH:mm:ss";

            InitializeComponent();

            Localise();
            InitialiseChannelSelectionButton();
            InitialiseTableView();
            OnChannelChanged(this, new SelectionChangedEventArgs(_channelIndex, ""));
            OnDisplayChanged(this, new SelectionChangedEventArgs((int)_displayMode, ""));
            SelectFirstLogEntry();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both singleChannelView and allChannelsView occupy the same area and are swapped with
        /// BringToFront. Each navigation button's Tag holds the F key that its mouse handlers
        /// forward. The channel items added here are replaced later by
        /// InitialiseChannelSelectionButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.navigationPanel = new Panel();
            this.button1 = new CommandButton();
            this.button2 = new CommandButton();
            this.button3 = new CommandButton();
            this.button4 = new CommandButton();
            this.singleChannelView = new Panel();
            this.maximumLabel = new Label();
            this.minimumLabel = new Label();
            this.standardDeviationBox = new TextBox();
            this.maximumBox = new TextBox();
            this.meanLabel = new Label();
            this.minimumBox = new TextBox();
            this.standardDeviationLabel = new Label();
            this.measurementBox = new TextBox();
            this.meanBox = new TextBox();
            this.unitLabel = new Label();
            this.readingLabel = new Label();
            this.statusLabel = new Label();
            this.timer1 = new Timer();
            this.exitReviewButton = new CommandButton();
            this.displaySelectionButton = new SelectionButton();
            this.channelSelectionButton = new SelectionButton();
            this.allChannelsView = new Table();
            this.navigationPanel.SuspendLayout();
            this.singleChannelView.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationPanel
            // 
            this.navigationPanel.BackColor = Color.White;
            this.navigationPanel.Controls.Add(this.button1);
            this.navigationPanel.Controls.Add(this.button2);
            this.navigationPanel.Controls.Add(this.button3);
            this.navigationPanel.Controls.Add(this.button4);
            this.navigationPanel.Dock = DockStyle.Bottom;
            this.navigationPanel.Location = new Point(0, 193);
            this.navigationPanel.Name = "navigationPanel";
            this.navigationPanel.Size = new Size(320, 22);
            // 
            // button1
            // 
            this.button1.BackColor = Color.White;
            this.button1.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button1.ForeColor = Color.Red;
            this.button1.LineThickness = 1;
            this.button1.Location = new Point(1, 1);
            this.button1.Name = "button1";
            this.button1.ReverseOnFocus = false;
            this.button1.Size = new Size(78, 20);
            this.button1.TabIndex = 15;
            this.button1.TabStop = false;
            this.button1.Tag = Keys.F1;
            this.button1.Text = "First";
            this.button1.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.button1.MouseDown += new MouseEventHandler(this.OnNavigationButtonMouseDown);
            this.button1.MouseUp += new MouseEventHandler(this.OnNavigationBuittonMouseUp);
            this.button1.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // 
            // button2
            // 
            this.button2.BackColor = Color.White;
            this.button2.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button2.ForeColor = Color.Red;
            this.button2.LineThickness = 1;
            this.button2.Location = new Point(81, 1);
            this.button2.Name = "button2";
            this.button2.ReverseOnFocus = false;
            this.button2.Size = new Size(78, 20);
            this.button2.TabIndex = 15;
            this.button2.TabStop = false;
            this.button2.Tag = Keys.F2;
            this.button2.Text = "Previous";
            this.button2.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.button2.MouseDown += new MouseEventHandler(this.OnNavigationButtonMouseDown);
            this.button2.MouseUp += new MouseEventHandler(this.OnNavigationBuittonMouseUp);
            this.button2.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // 
            // button3
            // 
            this.button3.BackColor = Color.White;
            this.button3.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button3.ForeColor = Color.Red;
            this.button3.LineThickness = 1;
            this.button3.Location = new Point(161, 1);
            this.button3.Name = "button3";
            this.button3.ReverseOnFocus = false;
            this.button3.Size = new Size(78, 20);
            this.button3.TabIndex = 15;
            this.button3.TabStop = false;
            this.button3.Tag = Keys.F3;
            this.button3.Text = "Next";
            this.button3.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.button3.MouseDown += new MouseEventHandler(this.OnNavigationButtonMouseDown);
            this.button3.MouseUp += new MouseEventHandler(this.OnNavigationBuittonMouseUp);
            this.button3.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // 
            // button4
            // 
            this.button4.BackColor = Color.White;
            this.button4.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.button4.ForeColor = Color.Red;
            this.button4.LineThickness = 1;
            this.button4.Location = new Point(241, 1);
            this.button4.Name = "button4";
            this.button4.ReverseOnFocus = false;
            this.button4.Size = new Size(78, 20);
            this.button4.TabIndex = 15;
            this.button4.TabStop = false;
            this.button4.Tag = Keys.F4;
            this.button4.Text = "Last";
            this.button4.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.button4.MouseDown += new MouseEventHandler(this.OnNavigationButtonMouseDown);
            this.button4.MouseUp += new MouseEventHandler(this.OnNavigationBuittonMouseUp);
            this.button4.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // 
            // singleChannelView
            // 
            this.singleChannelView.BackColor = Color.White;
            this.singleChannelView.Controls.Add(this.maximumLabel);
            this.singleChannelView.Controls.Add(this.minimumLabel);
            this.singleChannelView.Controls.Add(this.standardDeviationBox);
            this.singleChannelView.Controls.Add(this.maximumBox);
            this.singleChannelView.Controls.Add(this.meanLabel);
            this.singleChannelView.Controls.Add(this.minimumBox);
            this.singleChannelView.Controls.Add(this.standardDeviationLabel);
            this.singleChannelView.Controls.Add(this.measurementBox);
            this.singleChannelView.Controls.Add(this.meanBox);
            this.singleChannelView.Controls.Add(this.unitLabel);
            this.singleChannelView.Location = new Point(-1, 43);
            this.singleChannelView.Name = "singleChannelView";
            this.singleChannelView.Size = new Size(321, 132);
            // 
            // maximumLabel
            // 
            this.maximumLabel.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.maximumLabel.ForeColor = Color.Blue;
            this.maximumLabel.Location = new Point(110, 88);
            this.maximumLabel.Name = "maximumLabel";
            this.maximumLabel.Size = new Size(117, 15);
            this.maximumLabel.Text = "Maximum";
            // 
            // minimumLabel
            // 
            this.minimumLabel.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.minimumLabel.ForeColor = Color.Blue;
            this.minimumLabel.Location = new Point(110, 63);
            this.minimumLabel.Name = "minimumLabel";
            this.minimumLabel.Size = new Size(117, 18);
            this.minimumLabel.Text = "Minimum";
            // 
            // standardDeviationBox
            // 
            this.standardDeviationBox.BackColor = Color.Blue;
            this.standardDeviationBox.ForeColor = Color.White;
            this.standardDeviationBox.Location = new Point(3, 108);
            this.standardDeviationBox.Name = "standardDeviationBox";
            this.standardDeviationBox.ReadOnly = true;
            this.standardDeviationBox.Size = new Size(100, 23);
            this.standardDeviationBox.TabIndex = 20;
            this.standardDeviationBox.TabStop = false;
            // 
            // maximumBox
            // 
            this.maximumBox.BackColor = Color.Blue;
            this.maximumBox.ForeColor = Color.White;
            this.maximumBox.Location = new Point(3, 83);
            this.maximumBox.Name = "maximumBox";
            this.maximumBox.ReadOnly = true;
            this.maximumBox.Size = new Size(100, 23);
            this.maximumBox.TabIndex = 19;
            this.maximumBox.TabStop = false;
            // 
            // meanLabel
            // 
            this.meanLabel.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.meanLabel.ForeColor = Color.Blue;
            this.meanLabel.Location = new Point(109, 38);
            this.meanLabel.Name = "meanLabel";
            this.meanLabel.Size = new Size(118, 19);
            this.meanLabel.Text = "Mean of XXX";
            // 
            // minimumBox
            // 
            this.minimumBox.BackColor = Color.Blue;
            this.minimumBox.ForeColor = Color.White;
            this.minimumBox.Location = new Point(3, 58);
            this.minimumBox.Name = "minimumBox";
            this.minimumBox.ReadOnly = true;
            this.minimumBox.Size = new Size(100, 23);
            this.minimumBox.TabIndex = 17;
            this.minimumBox.TabStop = false;
            // 
            // standardDeviationLabel
            // 
            this.standardDeviationLabel.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.standardDeviationLabel.ForeColor = Color.Blue;
            this.standardDeviationLabel.Location = new Point(110, 111);
            this.standardDeviationLabel.Name = "standardDeviationLabel";
            this.standardDeviationLabel.Size = new Size(117, 20);
            this.standardDeviationLabel.Text = "Standard Deviation";
            // 
            // measurementBox
            // 
            this.measurementBox.BackColor = Color.Blue;
            this.measurementBox.Font = new Font("Arial", 14F, FontStyle.Regular);
            this.measurementBox.ForeColor = Color.White;
            this.measurementBox.Location = new Point(3, 1);
            this.measurementBox.Name = "measurementBox";
            this.measurementBox.ReadOnly = true;
            this.measurementBox.Size = new Size(224, 28);
            this.measurementBox.TabIndex = 15;
            this.measurementBox.TabStop = false;
            // 
            // meanBox
            // 
            this.meanBox.BackColor = Color.Blue;
            this.meanBox.ForeColor = Color.White;
            this.meanBox.Location = new Point(3, 33);
            this.meanBox.Name = "meanBox";
            this.meanBox.ReadOnly = true;
            this.meanBox.Size = new Size(100, 23);
            this.meanBox.TabIndex = 16;
            this.meanBox.TabStop = false;
            // 
            // unitLabel
            // 
            this.unitLabel.Font = new Font("Tahoma", 16F, FontStyle.Regular);
            this.unitLabel.ForeColor = Color.Blue;
            this.unitLabel.Location = new Point(236, 0);
            this.unitLabel.Name = "unitLabel";
            this.unitLabel.Size = new Size(81, 27);
            this.unitLabel.Text = "C";
            // 
            // readingLabel
            // 
            this.readingLabel.Location = new Point(4, 175);
            this.readingLabel.Name = "readingLabel";
            this.readingLabel.Size = new Size(233, 18);
            this.readingLabel.Text = "Reading Label";
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new Point(235, 175);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(79, 18);
            this.statusLabel.Text = "(Status)";
            this.statusLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // timer1
            // 
            this.timer1.Tick += new EventHandler(this.OnTimerTick);
            // 
            // exitReviewButton
            // 
            this.exitReviewButton.BackColor = Color.DimGray;
            this.exitReviewButton.ForeColor = Color.White;
            this.exitReviewButton.LineThickness = 1;
            this.exitReviewButton.Location = new Point(192, 5);
            this.exitReviewButton.Name = "exitReviewButton";
            this.exitReviewButton.ReverseOnFocus = true;
            this.exitReviewButton.Size = new Size(61, 34);
            this.exitReviewButton.TabIndex = 2;
            this.exitReviewButton.Text = "Exit Review";
            this.exitReviewButton.Clicked += new EventHandler<CommandEventArgs>(this.OnExitReview);
            this.exitReviewButton.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.exitReviewButton.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // 
            // displaySelectionButton
            // 
            this.displaySelectionButton.BackColor = Color.DimGray;
            this.displaySelectionButton.ForeColor = Color.White;
            this.displaySelectionButton.Items.Add("Single Channel");
            this.displaySelectionButton.Items.Add("All Channels");
            this.displaySelectionButton.LineThickness = 1;
            this.displaySelectionButton.Location = new Point(125, 5);
            this.displaySelectionButton.Name = "displaySelectionButton";
            this.displaySelectionButton.ReturnChangesSelection = true;
            this.displaySelectionButton.SelectedIndex = 0;
            this.displaySelectionButton.SelectedItem = "Single Channel";
            this.displaySelectionButton.Size = new Size(61, 34);
            this.displaySelectionButton.TabIndex = 1;
            this.displaySelectionButton.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(this.OnDisplayChanged);
            this.displaySelectionButton.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.displaySelectionButton.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // 
            // channelSelectionButton
            // 
            this.channelSelectionButton.BackColor = Color.DimGray;
            this.channelSelectionButton.ForeColor = Color.White;
            this.channelSelectionButton.Items.Add("Channel 1");
            this.channelSelectionButton.Items.Add("Channel 2");
            this.channelSelectionButton.Items.Add("Channel 3");
            this.channelSelectionButton.LineThickness = 1;
            this.channelSelectionButton.Location = new Point(58, 5);
            this.channelSelectionButton.Name = "channelSelectionButton";
            this.channelSelectionButton.ReturnChangesSelection = false;
            this.channelSelectionButton.SelectedIndex = 0;
            this.channelSelectionButton.SelectedItem = "Channel 1";
            this.channelSelectionButton.Size = new Size(61, 34);
            this.channelSelectionButton.TabIndex = 0;
            this.channelSelectionButton.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(this.OnChannelChanged);
            this.channelSelectionButton.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.channelSelectionButton.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // 
            // allChannelsView
            // 
            this.allChannelsView.BackColor = Color.White;
            this.allChannelsView.Border = 5;
            this.allChannelsView.Columns = 5;
            this.allChannelsView.ColumnWidthStrings.Add("40");
            this.allChannelsView.ColumnWidthStrings.Add("80");
            this.allChannelsView.ColumnWidthStrings.Add("35");
            this.allChannelsView.ColumnWidthStrings.Add("70");
            this.allChannelsView.ColumnWidthStrings.Add("70");
            this.allChannelsView.EqualColumnWidths = false;
            this.allChannelsView.Font = new Font("Arial", 8F, FontStyle.Regular);
            this.allChannelsView.ForeColor = Color.DimGray;
            this.allChannelsView.Headers.Add("Ch");
            this.allChannelsView.Headers.Add("Value");
            this.allChannelsView.Headers.Add("Units");
            this.allChannelsView.Headers.Add("Mean");
            this.allChannelsView.Headers.Add("Std Dev");
            this.allChannelsView.LineThickness = 1;
            this.allChannelsView.Location = new Point(1, 43);
            this.allChannelsView.Name = "allChannelsView";
            this.allChannelsView.Rows = 8;
            this.allChannelsView.ShowHeader = true;
            this.allChannelsView.ShowLines = true;
            this.allChannelsView.Size = new Size(319, 132);
            this.allChannelsView.TabIndex = 3;
            this.allChannelsView.TabStop = false;
            // 
            // ReviewDataForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.exitReviewButton);
            this.Controls.Add(this.displaySelectionButton);
            this.Controls.Add(this.channelSelectionButton);
            this.Controls.Add(this.readingLabel);
            this.Controls.Add(this.navigationPanel);
            this.Controls.Add(this.singleChannelView);
            this.Controls.Add(this.allChannelsView);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ReviewDataForm";
            this.Text = "ReviewForm";
            this.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.navigationPanel.ResumeLayout(false);
            this.singleChannelView.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Replaces the designer texts with translated ones. The display items stay in positions 0
        /// and 1 because OnDisplayChanged casts the selected index to MultiDisplayType.
        /// </summary>
        private void Localise()
        {
            displaySelectionButton.Items[0] = tr("Single Channel");
            displaySelectionButton.Items[1] = tr("All Channels");
            exitReviewButton.Text = tr("Exit Review");
            button1.Text = tr("First");
            button2.Text = tr("Previous");
            button3.Text = tr("Next");
            button4.Text = tr("Last");
            minimumLabel.Text = tr("Minimum");
            maximumLabel.Text = tr("Maximum");
            standardDeviationLabel.Text = tr("Standard Deviation");
        }

        /// <summary>
        /// One item is added per channel name, so a selected index is the same number as
        /// _channelIndex and the index into the holder's per-channel arrays.
        /// </summary>
        private void InitialiseChannelSelectionButton()
        {
            channelSelectionButton.Items.Clear();
            for (int c = 0; c < _dataHolder.ChannelCount; ++c)
            {
                channelSelectionButton.Items.Add(_dataHolder.Channels[c]);
            }
        }

        /// <summary>
        /// Fills the static columns for the first min(8, ChannelCount) channels. With 3 channels
        /// rows 0–2 are filled, and with 12 channels rows 0–7. Column 1, the value, is left for
        /// RefreshData.
        /// </summary>
        private void InitialiseTableView()
        {
            int rowCount = Math.Min(_gridRowCount, _dataHolder.ChannelCount);
            for (int r = 0; r < rowCount; ++r)
            {
                string name = _dataHolder.Channels[r];
                // The name is cut at its first space, and the space is kept in the abbreviated
                // name. A channel name without a space is shown whole.
                int firstSpace = name.IndexOf(' ');
                // For example, "Channel 1" becomes " 1".
                string abbreviatedName = firstSpace < 0 ? name : name.Substring(firstSpace);
                allChannelsView[r, 0] = abbreviatedName;
                allChannelsView[r, 2] = _dataHolder.Units[r];
                allChannelsView[r, 3] = FormatValue(_dataHolder.Means[r], _dataHolder.DecimalPlaces[r], FormatType.Statistic);
                allChannelsView[r, 4] = FormatValue(_dataHolder.StdDevs[r], _dataHolder.DecimalPlaces[r], FormatType.Statistic);
            }
        }

        /// <summary>
        /// Adds the elapsed tick count to the start time, so clock changes after construction do
        /// not affect the hold timing.
        /// </summary>
        private DateTime DateTimeNow
        {
            get { return _start.AddMilliseconds(Environment.TickCount - _startTick); }
        }

        private void OnDisplayChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection index is taken directly as the display mode.
            _displayMode = (MultiDisplayType)e.Index;

            switch (_displayMode)
            {
                case MultiDisplayType.SingleChannel:
                    {
                        singleChannelView.BringToFront();
                    }
                    break;
                case MultiDisplayType.AllChannels:
                    {
                        // move the cursor to top left so that the grid renders OK
                        Core.POINT pt = new Core.POINT(0, 0);
                        // The cursor position is saved so it can be restored once the grid has
                        // been redrawn.
                        Core.GetCursorPos(ref pt);
                        Core.SetCursorPos(0, 0);
                        allChannelsView.BringToFront();
                        allChannelsView.Invalidate();
                        // Processes the pending repaint while the cursor is still at 0,0, before
                        // the cursor is moved back.
                        Application.DoEvents();
                        Core.SetCursorPos(pt.X, pt.Y);
                    }
                    break;
            }

            // Statistics first, then the current reading, then the status text.
            RefreshChanelData();
            RefreshData();
            RefreshStatus();
        }

        /// <summary>
        /// In all-channels mode the selected channel also sets the first row of the table window.
        /// </summary>
        private void OnChannelChanged(object sender, SelectionChangedEventArgs e)
        {
            _channelIndex = e.Index;
            RefreshChanelData();
            RefreshData();
            RefreshStatus();
        }

        private void OnButtonClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Forwards the button's Tag as a key press. The sender is the form, so the Enter branch in
        /// OnKeyDown never fires from here.
        /// </summary>
        private void OnNavigationButtonMouseDown(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                OnKeyDown(this, new KeyEventArgs((Keys)control.Tag));
            }
        }
        private void OnNavigationBuittonMouseUp(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                OnKeyUp(this, new KeyEventArgs((Keys)control.Tag));
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Auto-repeated KeyDown events for a key already held are ignored. Only OnKeyUp clears
            // _key, so each physical press steps once.
            if (e.KeyCode == _key)
                return;

            if (e.KeyCode != _key)
            {
                _key = e.KeyCode;
                // A press of F2 or F3 stops automatic stepping if it is running. Otherwise it
                // starts the hold timer and records which key started it and when.
                if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.F3)
                {
                    if (_refreshMode == RefreshMode.Automatic)
                    {
                        _refreshMode = RefreshMode.Manual;
                        timer1.Enabled = false;
                    }
                    else
                    {
                        timer1.Enabled = true;
                        _keyOnStart = e.KeyCode;
                        _timeOnStart = DateTimeNow;
                    }
                }
            }

            switch (e.KeyCode)
            {
                case Keys.Left:
                    // Moves focus among tab-stop controls, wrapping at either end.
                    SelectNextControl(GetFocusedControl(), false, true, false, true);
                    e.Handled = true;
                    break;
                case Keys.Right:
                    SelectNextControl(GetFocusedControl(), true, true, false, true);
                    e.Handled = true;
                    break;

                case Keys.F1:
                    SelectFirstLogEntry();
                    e.Handled = true;
                    break;
                case Keys.F2:
                    SelectPreviousLogEntry();
                    e.Handled = true;
                    break;
                case Keys.F3:
                    SelectNextLogEntry();
                    e.Handled = true;
                    break;
                case Keys.F4:
                    SelectLastLogEntry();
                    e.Handled = true;
                    break;

                case Keys.Enter:
                    // Enter opens the channel list only when it comes from the channel button.
                    if (sender == channelSelectionButton)
                    {
                        OnSelectChannel();
                        e.Handled = true;
                    }
                    break;
                case Keys.Up:
                    break;
            }
        }

        private void OnSelectChannel()
        {
            int selectedIndex = channelSelectionButton.SelectedIndex;

            using (ListSelectionDialog dialog = new ListSelectionDialog(channelSelectionButton.Items.ToArray(), selectedIndex, tr("Select Channel")))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // get selection and update channel selection button
                    channelSelectionButton.SelectionChanged -= OnChannelChanged;
                    channelSelectionButton.SelectedIndex = dialog.SelectedIndex;
                    channelSelectionButton.SelectionChanged += OnChannelChanged;

                    OnChannelChanged(this, new SelectionChangedEventArgs(dialog.SelectedIndex, ""));
                }
            }
        }

        /// <summary>
        /// While the starting key is held past 2000 ms, stepping becomes automatic, with the first
        /// step 500 ms later. The speed is floor((held - 2000) / 4000), capped at 8. At 2500 ms the
        /// step is 1, at 6500 ms it is 2, at 10500 ms it is 4, and from 34000 ms it is 256. F2
        /// makes the step negative.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (_key == _keyOnStart)
            {
                double durationMs = (DateTimeNow - _timeOnStart).TotalMilliseconds;
                if (durationMs > 2000d && _refreshMode != RefreshMode.Automatic)
                {
                    _refreshMode = RefreshMode.Automatic;
                    _timeOfNextRefresh = DateTimeNow.AddMilliseconds(500d);
                }
                if (_refreshMode == RefreshMode.Automatic)
                {
                    _refreshSpeed = (int)Math.Floor((durationMs - 2000d) / 4000d);
                    _refreshSpeed = Math.Min(8, _refreshSpeed);
                    _refreshStep = (int)Math.Pow(2d, _refreshSpeed);
                    _refreshStep *= (_key == Keys.F2 ? -1 : +1);
                }
            }

            if (_refreshMode == RefreshMode.Automatic)
            {
                // At most one step is taken per 500 ms, however often the timer ticks.
                if(DateTimeNow > _timeOfNextRefresh)
                {
                    _timeOfNextRefresh = DateTimeNow.AddMilliseconds(500d);
                    _readingIndex += _refreshStep;

                    // Overshooting either end clamps to the first or last entry and stops
                    // automatic mode.
                    if(_readingIndex < 0)
                    {
                        timer1.Enabled = false;
                        _refreshMode = RefreshMode.Manual;
                        _readingIndex = 0;
                    }
                    if(_readingIndex >= _dataHolder.Entries.Count)
                    {
                        timer1.Enabled = false;
                        _refreshMode = RefreshMode.Manual;
                        _readingIndex = _dataHolder.Entries.Count - 1;
                    }
                    RefreshData();
                    RefreshStatus();
                }
            }
        }

        /// <summary>
        /// In manual mode, releasing any key stops the timer, so a short press steps only once.
        /// Releasing F2 or F3 also ends automatic stepping.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if(_refreshMode == RefreshMode.Manual)
            {
                timer1.Enabled = false;
            }
            if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.F3)
            {
                if(_refreshMode == RefreshMode.Automatic)
                {
                    _refreshMode = RefreshMode.Manual;
                    timer1.Enabled = false;
                    RefreshStatus();
                }
            }

            // F14 makes the next press of any key, including the same one, pass the repeat check.
            // It also makes OnTimerTick stop extending the hold.
            _key = Keys.F14;
        }

        private void SelectFirstLogEntry()
        {
            _readingIndex = 0;
            RefreshData();
            RefreshStatus();
        }

        /// <summary>
        /// Previous and Next do nothing at the ends, leaving the display unchanged.
        /// </summary>
        private void SelectPreviousLogEntry()
        {
            if (_readingIndex > 0)
            {
                _readingIndex--;
                RefreshData();
                RefreshStatus();
            }
        }

        private void SelectNextLogEntry()
        {
            if (_readingIndex < _dataHolder.Count - 1)
            {
                _readingIndex++;
                RefreshData();
                RefreshStatus();
            }
        }

        private void SelectLastLogEntry()
        {
            // With no entries this sets -1, and RefreshData then returns without drawing.
            _readingIndex = _dataHolder.Count - 1;
            RefreshData();
            RefreshStatus();
        }

        private void RefreshData()
        {
            // An out-of-range index leaves the display as it was.
            if (_readingIndex < 0 || _readingIndex >= _dataHolder.Count)
                return;

            LogDataEntry entry = _dataHolder.Entries[_readingIndex];
            // Exceptions from indexing or formatting are discarded. A failed refresh keeps
            // whatever was written before the failure.
            try
            {
                // Shows the entry time, then "Reading", then the 1-based reading number.
                readingLabel.Text = String.Format("{0} {1} {2}",
                    entry.Time.ToString(_dateTimeFormat),
                    tr("Reading"),
                    (_readingIndex + 1).ToString(CultureInfo.CurrentCulture));
                switch (_displayMode)
                {
                    case MultiDisplayType.SingleChannel:
                        measurementBox.Text = FormatValue(entry.Values[_channelIndex], _dataHolder.DecimalPlaces[_channelIndex], FormatType.Reading);
                        break;
                    case MultiDisplayType.AllChannels:
                        int count = _dataHolder.ChannelCount;
                        // Keeps the window full where possible. With 12 channels and channel 10
                        // selected, start is min(10, 4) = 4, so rows show channels 4–11. With
                        // channel 2, rows show channels 2–9. With 3 channels, start is 0 and end
                        // is 3.
                        int start = Math.Min(_channelIndex, Math.Max(count - _gridRowCount, 0));
                        int end = (start + _gridRowCount) < count ? (start + _gridRowCount) : count;

                        // The full rewrite happens only when the window has moved since the last
                        // one. Otherwise only the value column changes.
                        if (_lastChannelIndex != _channelIndex)
                        {
                            _lastChannelIndex = _channelIndex;

                            for (int c = start; c < end; ++c)
                            {
                                int r = c - start;
                                string name = _dataHolder.Channels[c];
                                int firstSpace = name.IndexOf(' ');
                                string abbreviatedName = firstSpace < 0 ? name : name.Substring(firstSpace);

                                allChannelsView[r, 0] = abbreviatedName;
                                allChannelsView[r, 1] = FormatValue(entry.Values[c], _dataHolder.DecimalPlaces[c], FormatType.Reading);
                                allChannelsView[r, 2] = _dataHolder.Units[c];
                                allChannelsView[r, 3] = FormatValue(_dataHolder.Means[c], _dataHolder.DecimalPlaces[c], FormatType.Statistic);
                                allChannelsView[r, 4] = FormatValue(_dataHolder.StdDevs[c], _dataHolder.DecimalPlaces[c], FormatType.Statistic);

                                allChannelsView.UpdateRowText(r);
                            }
                        }
                        else
                        {
                            // if the scroll position is not changing, only need to update the channel value column

                            for (int c = start; c < end; ++c)
                            {
                                int r = c - start;
                                allChannelsView[r, 1] = FormatValue(entry.Values[c], _dataHolder.DecimalPlaces[c], FormatType.Reading);

                                allChannelsView.UpdateRowText(r);
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Statistics are per channel, not per reading, so this runs only on channel or display
        /// changes. Means and deviations use the Statistic format, while minimum and maximum use
        /// the Reading format.
        /// </summary>
        private void RefreshChanelData()
        {
            switch (_displayMode)
            {
                case MultiDisplayType.SingleChannel:
                    string mean = FormatValue(_dataHolder.Means[_channelIndex], _dataHolder.DecimalPlaces[_channelIndex], FormatType.Statistic);
                    string minimum = FormatValue(_dataHolder.Minima[_channelIndex], _dataHolder.DecimalPlaces[_channelIndex], FormatType.Reading);
                    string maximum = FormatValue(_dataHolder.Maxima[_channelIndex], _dataHolder.DecimalPlaces[_channelIndex], FormatType.Reading);
                    string deviation = FormatValue(_dataHolder.StdDevs[_channelIndex], _dataHolder.DecimalPlaces[_channelIndex], FormatType.Statistic);

                    unitLabel.Text = _dataHolder.Units[_channelIndex];
                    // The count shown is the number of log entries.
                    meanLabel.Text = String.Format("{0} {1}", tr("Mean of"), _dataHolder.Entries.Count);
                    meanBox.Text = mean;
                    minimumBox.Text = minimum;
                    maximumBox.Text = maximum;
                    standardDeviationBox.Text = deviation;
                    break;
                case MultiDisplayType.AllChannels:
                    break;
            }
        }

        /// <summary>
        /// Start-of-data wins over end-of-data, which wins over automatic mode. A single-entry log
        /// therefore shows BOF. The automatic text appears only on every other call because of the
        /// flash toggle.
        /// </summary>
        private void RefreshStatus()
        {
            _statusFlash = !_statusFlash;

            if (_readingIndex == 0)
            {
                statusLabel.Text = tr("BOF");
                return;
            }
            if (_readingIndex == _dataHolder.Count - 1)
            {
                statusLabel.Text = tr("EOF");
                return;
            }
            if (_refreshMode == RefreshMode.Automatic)
            {
                statusLabel.Text = _statusFlash ? String.Format("({0} x {1})", tr("Auto"), Math.Abs(_refreshStep)) : "";
                return;
            }
            statusLabel.Text = "";
        }

        private void OnExitReview(object sender, CommandEventArgs e)
        {
            // Stops the timer so no tick runs after the form closes.
            timer1.Enabled = false;
            this.Close();
        }

        private static string tr(string key)
        {
            return Localisation.Instance[key];
        }

        /// <summary>
        /// Only the form's direct child controls are checked. If none has focus, the exit button
        /// receives it, so Left and Right always have a starting point.
        /// </summary>
        private Control GetFocusedControl()
        {
            foreach (Control control in Controls)
            {
                if (control.Focused && control.TabStop)
                {
                    return control;
                }
            }

            exitReviewButton.Focus();   // give focus if none had it

            return exitReviewButton;
        }

        /// <summary>
        /// The Statistic type is passed to ToMetrologyFormat as true and the Reading type as false.
        /// </summary>
        private string FormatValue(double value, int decimalPlaces, FormatType formatType)
        {
            return LogDataHolder.ToMetrologyFormat(value, decimalPlaces, (formatType == FormatType.Statistic));
        }



        private enum FormatType
        {
            Reading,
            Statistic
        }

        /// <summary>
        /// Manual is the default value, so a new form starts in manual mode.
        /// </summary>
        private enum RefreshMode
        {
            Manual,
            Automatic
        }
    }
}
