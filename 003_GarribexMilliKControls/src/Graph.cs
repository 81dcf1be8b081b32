using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Garribex.MilliKControls
{
    /// <summary>
    /// A simple plotting control
    /// </summary>
    /// <remarks>
    /// Data is automatically scaled to fit the available area
    /// </remarks>
    public class Graph : Control
    {
        /// <summary>
        /// Various graph axis scale options
        /// </summary>
        public enum AxisScale
        {
            /// <summary>The plot will be drawn against an exact scale</summary>
            Exact,
            /// <summary>The scale divisions will rounded to make clean measurements</summary>
            Rounded
        };

        /// <summary>
        /// Graph scaling options
        /// </summary>
        public enum ScaleType
        {
            /// <summary>The scale will be calculated from the size of the data</summary>
            Automatic,
            /// <summary>The scale will be the one defined by the scale dimensions</summary>
            Manual
        };

        /// <summary>
        /// Graph class constructor for WinForm controls
        /// </summary>
        public Graph()
        {
            InitializeComponent();
        }

        // Variables
        /// <summary>
        /// Indicates that a number of property values will be updated, so the Invalidate function should not be called yet.
        /// </summary>
        private bool updating = false;
        /// <summary>
        /// The number of seconds of data to show
        /// </summary>
        private int secondsToShow = 600;
        /// <summary>
        /// The bottom value for the Y axis
        /// </summary>
        private double graphYScaleMinimum;
        /// <summary>
        /// The top value for the Y axis
        /// </summary>
        private double graphYScaleMaximum;
        /// <summary>
        /// Manual or automatic scaling
        /// </summary>
        private Graph.ScaleType graphScaleType;
        /// <summary>
        /// X axis values
        /// </summary>
        private List<double> xData = new List<double>();
        /// <summary>
        /// Y axis values
        /// </summary>
        private List<double> yData = new List<double>();
        /// <summary>
        /// The plot line colour
        /// </summary>
        private Color plotColour = Color.Blue;
        /// <summary>
        /// The axis colour
        /// </summary>
        private Color axisColour = Color.Black;
        /// <summary>
        /// Whether to display grid lines or not
        /// </summary>
        private bool showGrid = true;
        /// <summary>
        /// The spacing for the X axis
        /// </summary>
        private int graphXScale = 10;
        /// <summary>
        /// A message to display if there is no data (e.g. if the instrument has disconnected
        /// </summary>
        private string message = "";

        /// <summary>
        /// The plot line colour
        /// </summary>
        public Color PlotColour { get { return plotColour; } set { plotColour = value; if (!updating) Invalidate(); } }
        /// <summary>
        /// The axis colour
        /// </summary>
        public Color AxisColour { get { return axisColour; } set { axisColour = value; if (!updating) Invalidate(); } }
        /// <summary>
        /// The spacing for the X axis
        /// </summary>
        public int GraphXScale { get { return graphXScale; } set { graphXScale = value; } }
        /// <summary>
        /// The bottom value for the Y axis
        /// </summary>
        public double GraphYScaleMinimum { get { return graphYScaleMinimum; } set { graphYScaleMinimum = value; } }
        /// <summary>
        /// The top value for the Y axis
        /// </summary>
        public double GraphYScaleMaximum { get { return graphYScaleMaximum; } set { graphYScaleMaximum = value; } }
        /// <summary>
        /// Manual or automatic scaling
        /// </summary>
        public Graph.ScaleType GraphScaleType { get { return graphScaleType; } set { graphScaleType = value; } }
        /// <summary>
        /// The length of time in seconds of the data to show
        /// </summary>
        public int SecondsToShow { get { return secondsToShow; } set { secondsToShow = value; } }
        /// <summary>
        /// A message to display if there is no data (e.g. if the instrument has disconnected
        /// </summary>
        public string Message { get { return message; } set { message = value; } }

        /// <summary>
        /// Plot the data (from the x and y lists)
        /// </summary>
        /// <param name="pe">Paint event arguments</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // These defaults stay in use when there are fewer than two points, giving an empty
            // graph a 0 to 10 Y axis.
            double yDataMin = 0, yDataMax = 10; // The minimum and maximum values found in the Y axis data

            // Clear the background
            using (Brush clearBrush = new SolidBrush(Color.White))
            {
                pe.Graphics.FillRectangle(clearBrush, ClientRectangle);
            }

            // Find the minimum and maximum values of the data, to later scale the plot
            if (xData.Count > 1 && yData.Count > 1)
            {
                yDataMin = yData[0];
                yDataMax = yData[0];
                // Starting at the infinities means an all-NaN series leaves them unchanged, which
                // the check below then catches.
                double dataMinimum = Double.PositiveInfinity;
                double dataMaximum = Double.NegativeInfinity;
                for (int i = 0; i < yData.Count; i++)
                {
                    if (!Double.IsNaN(yData[i]))
                    {
                        dataMinimum = Math.Min(dataMinimum, yData[i]);
                        dataMaximum = Math.Max(dataMaximum, yData[i]);
                    }
                }

                if (graphScaleType == ScaleType.Automatic)
                {
                    yDataMin = dataMinimum;
                    yDataMax = dataMaximum;
                }
                else
                {
                    yDataMin = graphYScaleMinimum;
                    yDataMax = graphYScaleMaximum;
                }
                // A flat series or one with no usable values would give a zero or infinite range,
                // and the scale factors below would divide by it.
                if (Math.Abs(yDataMin - yDataMax) < 1e-9 ||
                    Double.IsInfinity(yDataMin) || Double.IsPositiveInfinity(yDataMax))
                {
                    // Around zero, or with no usable value, a fixed band of -0.1 to 0.1 is used,
                    // since scaling zero or an infinity by a percentage would leave no range.
                    if (Math.Abs(yDataMin - 0) < 1e-9 || Double.IsInfinity(yDataMin))
                    {
                        yDataMax = 0.1;
                        yDataMin = -0.1;
                    }
                    else
                    {
                        // Scaling moves the ends apart for either sign; with a maximum of 20 the
                        // axis becomes 19 to 21, and with -20 it becomes -21 to -19.
                        if (yDataMax > 0)
                        {
                            yDataMax *= 1.05;
                            yDataMin *= 0.95;
                        }
                        else
                        {
                            yDataMax *= 0.95;
                            yDataMin *= 1.05;
                        }
                    }
                }


            }

            // With fewer than two points the X axis spans 0 to 60 so ticks and labels still draw.
            double xPlotMin = 0, xPlotMax = 60; // The X axis data minium and maximum

            // Find the maximum and minimum X axis values
            if (xData.Count > 1 && yData.Count > 1)
            {
                xPlotMin = xData[0];
                // The last X value is taken as the maximum, so the data must be in ascending X
                // order, as AppendData builds it.
                xPlotMax = xData[xData.Count - 1];
            }

            // Shortcut variables to on and off X and Y plot ranges
            double xAxisMinimum = xPlotMin;
            double xAxisMaximum = xPlotMax;

            // Calculate the label widths and heights
            string xLabelFormat = "###0";
            // The X axis is not rounded, so its ends stay at the data ends and ticks fall only
            // inside them.
            Axis xAxis = new Axis(xAxisMinimum, xAxisMaximum, xLabelFormat, ClientRectangle.Width, false, 0.8);
            int maxXLabelWidth = 0;
            int maxXLabelHeight = 0;
            foreach (AxisTick tick in xAxis.Ticks)
            {
                SizeF size = pe.Graphics.MeasureString(tick.Label, Font);
                maxXLabelHeight = (int)Math.Max(maxXLabelHeight, size.Height);
                maxXLabelWidth = (int)Math.Max(maxXLabelWidth, size.Width);
            }
            double yAxisMinimum = yDataMin;
            double yAxisMaximum = yDataMax;
            string yLabelFormat = "G7";
            // The Y axis is rounded, so its ends widen to whole tick steps and yAxis.Minimum may
            // be below yDataMin.
            Axis yAxis = new Axis(yAxisMinimum, yAxisMaximum, yLabelFormat, ClientRectangle.Height, true, 0.8);
            int maxYLabelWidth = 0;
            int maxYLabelHeight = 0;
            foreach (AxisTick tick in yAxis.Ticks)
            {
                SizeF size = pe.Graphics.MeasureString(tick.Label, Font);
                maxYLabelHeight = (int)Math.Max(maxYLabelHeight, size.Height);
                maxYLabelWidth = (int)Math.Max(maxYLabelWidth, size.Width);
            }

            // Calculate plot area: the size of the graph area, when y axis labels, x axis labels, 
            // and surrounding space have been removed
            int marginWidth = maxYLabelHeight / 2;
            // Room below the plot for the X labels plus a small gap.
            int marginHeight = maxXLabelHeight + 4;
            int yAxisAreaWidth = maxYLabelWidth + 8; // 8 for 6 pixel gap and one for the axis point
            int xAxisAreaHeight = 0; // no space needed for X axis labels: they stick out the bottom
            Rectangle plotArea = new Rectangle(ClientRectangle.X + yAxisAreaWidth,
                ClientRectangle.Y + marginWidth,
                ClientRectangle.Width - (yAxisAreaWidth + xAxisAreaHeight),
                ClientRectangle.Height - (marginWidth + marginHeight));

            // plotArea.Width is an int, but Range is a double, so this is floating division.
            double xScaleFactor = plotArea.Width / xAxis.Range; // The conversion factor to convert value to position in X
            double yScaleFactor = plotArea.Height / yAxis.Range; // The conversion factor to convert value to position in Y

            Brush textBrush = new SolidBrush(Color.Black);
            Pen tickPen = new Pen(Color.Black);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            Pen gridPen = new Pen(Color.LightGray);

            // Draw labels (and grid) for Y axis
            for (int tickIndex = 0; tickIndex < yAxis.Ticks.Count; tickIndex++)
            {
                AxisTick tick = yAxis.Ticks[tickIndex];
                double tickValue = tick.Value;
                string tickLabel = tick.Label;
                // Rounded axes already end on ticks, so only an unrounded axis needs out-of-range
                // ticks skipped.
                if (!yAxis.Rounded && !yAxis.RangeContains(tickValue))
                {
                    continue;
                }
                tickValue -= yAxis.Minimum;
                if (tick.Type == TickType.Major)
                {
                    // the label
                    int x = plotArea.Left - (maxYLabelWidth + 6);
                    // Centres the label on the tick by moving it up half a label height.
                    int y = plotArea.Bottom - (int)(tickValue * yScaleFactor + maxYLabelHeight / 2.0);
                    int width = maxYLabelWidth;
                    int height = maxYLabelHeight;
                    // Labels that would run past the bottom of the control are left out.
                    if (y + height < Height)
                    {
                        Rectangle labelLocation = new Rectangle(x, y, width, height);
                        pe.Graphics.DrawString(tickLabel, Font, textBrush, labelLocation, format);
                    }
                }
                int tickMarkLength = tick.Type == TickType.Major ? 6 : 3;
                int tickMarkX = plotArea.Left;
                int tickMarkY = plotArea.Bottom - (int)(tickValue * yScaleFactor);
                pe.Graphics.DrawLine(tickPen,
                    tickMarkX - tickMarkLength, tickMarkY,
                    tickMarkX, tickMarkY);
                if (showGrid)
                {
                    pe.Graphics.DrawLine(gridPen,
                                         tickMarkX, tickMarkY,
                                         tickMarkX + plotArea.Width, tickMarkY);
                }
            }

            // Draw labels (and grid) for X axis
            format.Alignment = StringAlignment.Center;
            for (int tickIndex = 0; tickIndex < xAxis.Ticks.Count; tickIndex++)
            {
                AxisTick tick = xAxis.Ticks[tickIndex];
                double tickValue = tick.Value;
                string tickLabel = tick.Label;
                if (!xAxis.RangeContains(tickValue))
                {
                    continue;
                }
                tickValue -= xAxis.Minimum;

                SizeF size = pe.Graphics.MeasureString(tickLabel, Font);
                int width = (int)size.Width;
                int height = (int)size.Height;

                if (tick.Type == TickType.Major)
                {
                    // the label
                    int x = plotArea.Left + (int)(tickValue * xScaleFactor) - width / 2;
                    int y = plotArea.Top + plotArea.Height + 6;
                    // Labels that would run past the right edge are left out rather than clipped.
                    if (x + width < Width)
                    {
                        Rectangle labelLocation = new Rectangle(x, y, width, height);
                        pe.Graphics.DrawString(tickLabel, Font, textBrush, labelLocation, format);
                    }
                }
                int tickMarkLength = tick.Type == TickType.Major ? 6 : 3;
                int tickMarkX = plotArea.Left + (int)(tickValue * xScaleFactor);
                int tickMarkY = plotArea.Top + plotArea.Height;
                // the tick
                pe.Graphics.DrawLine(tickPen,
                    tickMarkX, tickMarkY,
                    tickMarkX, tickMarkY + tickMarkLength);
                if (showGrid)
                {
                    pe.Graphics.DrawLine(gridPen,
                                         tickMarkX, tickMarkY,
                                         tickMarkX, tickMarkY - plotArea.Height);
                }
            }
            tickPen.Dispose();
            gridPen.Dispose();
            textBrush.Dispose();

            Pen axisPen = new Pen(axisColour);
            pe.Graphics.DrawLine(axisPen, plotArea.Left, plotArea.Top, plotArea.Left, plotArea.Bottom);
            pe.Graphics.DrawLine(axisPen, plotArea.Left, plotArea.Bottom, plotArea.Right, plotArea.Bottom);
            axisPen.Dispose();

            // Plot the data if there is data
            // Limit drawing the data to the specified area: plot ranges can be set manually to less than
            // the range of data, and you don't want the plotting lines to go outside the plot area 
            if (xData.Count > 0)
            {
                Region desiredPlotArea = new Region(plotArea);
                // The clip keeps lines inside the plot area when manual scaling sets a Y range
                // narrower than the data.
                pe.Graphics.Clip = desiredPlotArea;

                Pen plotPen = new Pen(plotColour);

                // Set up an array of points that can be passed to a pen for efficient drawing
                List<Point> points = new List<Point>(xData.Count);
                for (int c = 0; c < xData.Count; c++)
                {
                    // NaN readings are skipped, so the line joins across them rather than showing
                    // a gap.
                    if (!Double.IsNaN(yData[c]))
                    {
                        Point point = new Point();
                        // Adding 0.5 before truncating rounds to the nearest pixel for positive
                        // positions.
                        point.X = (int)(0.5 + (xData[c] - xAxis.Minimum) * xScaleFactor + plotArea.Left);
                        point.Y = (int)(0.5 + plotArea.Bottom - (yData[c] - yAxis.Minimum) * yScaleFactor);
                        points.Add(point);
                    }
                }
                // DrawLines needs at least two points.
                if (points.Count > 1)
                {
                    pe.Graphics.DrawLines(plotPen, points.ToArray());
                }

                desiredPlotArea.Dispose();
                plotPen.Dispose();
            }

            // Draw the message if there is one, in red text on a white background in the middle of the plot area
            if (message != "")
            {
                SizeF size = pe.Graphics.MeasureString(message, Font);
                int x = (int)(plotArea.X + (plotArea.Width - size.Width) / 2.0f);
                int y = (int)(plotArea.Y + (plotArea.Height - size.Height) / 2.0f);
                int width = (int)(size.Width);
                int height = (int)(size.Height);
                Rectangle labelLocation = new Rectangle(x, y, width, height);
                Rectangle background = labelLocation;
                background.Inflate(8, 4);
                Brush backgroundBrush = new SolidBrush(Color.White);
                Brush textBrushRed = new SolidBrush(Color.Red);
                Pen backgroundPen = new Pen(Color.Silver);
                pe.Graphics.FillRectangle(backgroundBrush, background);
                pe.Graphics.DrawRectangle(backgroundPen, background);
                pe.Graphics.DrawString(message, Font, textBrushRed, labelLocation);
                backgroundPen.Dispose();
                textBrushRed.Dispose();
                backgroundBrush.Dispose();
            }

            base.OnPaint(pe);
        }

        /// <summary>
        /// Indicate that the graph is about to get updated so that the Invalidate function should be avoided 
        /// (because otherwise it would get called many times)
        /// </summary>
        public void BeginUpdate()
        {
            this.updating = true;
        }
        /// <summary>
        /// Finish a number of updates so that Invalidate should now be called
        /// </summary>
        public void EndUpdate()
        {
            this.updating = false;
            // Invalidate is called even if nothing changed, so one repaint always follows a batch.
            Invalidate();
        }
        /// <summary>
        /// Remove all data from the plot
        /// </summary>
        public void ClearData()
        {
            // No repaint is requested; the cleared graph shows at the next Invalidate.
            xData.Clear();
            yData.Clear();
        }
        /// <summary>
        /// Set the data from two data lists
        /// </summary>
        /// <param name="x">List of x values</param>
        /// <param name="y">List of y values</param>
        public void PlotData(List<double> x, List<double> y)
        {
            xData.Clear();
            yData.Clear();
            // y must have at least as many items as x, or indexing y throws; extra y items are
            // ignored.
            for (int c = 0; c < x.Count; c++)
            {
                xData.Add(x[c]);
                yData.Add(y[c]);
            }

            if (!updating)
                Invalidate();
        }
        /// <summary>
        /// Appends x and y data to the existing plot data
        /// </summary>
        /// <param name="x">A new x value</param>
        /// <param name="y">A new y value</param>
        public void AppendData(double x, double y)
        {
            xData.Add(x);
            yData.Add(y);

            // remove any data if we have more than the number of seconds to show
            while (xData[xData.Count - 1] - xData[0] > secondsToShow)
            {
                xData.RemoveAt(0);
                yData.RemoveAt(0);
            }

            if (!updating)
                Invalidate();
        }
        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
