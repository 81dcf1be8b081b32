using System;
using System.Drawing;

namespace Garribex.MilliKControls
{
    public partial class CommandButton : System.Windows.Forms.Control
    {
        /// <summary>
        /// InitializeComponent sets the default colours and size and wires the click, focus and key
        /// handlers this class relies on.
        /// </summary>
        public CommandButton()
        {
            InitializeComponent();
        }

        // Line thickness.
        private int lineThickness = 1;
        public int LineThickness 
        { 
            get 
            { 
                return lineThickness; 
            } 
            set 
            {
                // A thickness of zero or less is rejected, so halfLine below is never negative.
                if (value <= 0) throw new ArgumentOutOfRangeException("The line thickness must be greater than zero.");
                lineThickness = value;
                // Repaint at once because the border and fill are sized from the thickness.
                Invalidate(); 
            }
        }

        // Reverse on focus.
        private bool reverseOnFocus = true;
        public bool ReverseOnFocus
        {
            get
            {
                return reverseOnFocus;
            }
            set
            {
                reverseOnFocus = value;
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            Graphics graphics = pe.Graphics;

            // Only half the line is drawn if it is applied in the middle of the line.  Thus it must be drawn startring from the middle.
            int halfLine = lineThickness / 2;

            // Draw a rectangle around the inside of the button.
            Rectangle rectangle = new Rectangle(halfLine, halfLine, ClientRectangle.Width - lineThickness, ClientRectangle.Height - lineThickness);
            Pen pen = new Pen(this.BackColor);
            graphics.DrawRectangle(pen, rectangle);

            // Create a solid brush for back colour if focused is reversed.
            SolidBrush backColourBrush = new SolidBrush((this.Focused && reverseOnFocus) ? this.BackColor : this.ForeColor);
            // The fill starts one pixel inside the border and shrinks by halfLine per side; at
            // 100x20 with thickness 1 it is (1,1,98,18).
            Rectangle backRectangle = new Rectangle(rectangle.Left + 1, rectangle.Top + 1, rectangle.Width - 1, rectangle.Height - 1);
            backRectangle.Inflate(-halfLine, -halfLine);
            graphics.FillRectangle(backColourBrush, backRectangle);

            // If reversed on focus then draw a black focus rectangle around the outside.
            if (this.Focused && reverseOnFocus)
            {
                Pen focusPen = new Pen(Color.Black);
                Rectangle focusRectangle = new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
                // The focus outline is grown by halfLine so it sits outside the border.
                focusRectangle.Inflate(halfLine, halfLine);
                graphics.DrawRectangle(focusPen, focusRectangle);

                focusPen.Dispose();
            }

            // If possible, the text should be vertically centered.
            SizeF textSize = graphics.MeasureString(this.Text, this.Font);

            SolidBrush textBrush = new SolidBrush((this.Focused && reverseOnFocus) ? this.ForeColor : this.BackColor);
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            Rectangle textArea = rectangle;
            textArea.Inflate(-2, -1);
            // Only text that fits on one line inside the area (shrunk 2 px across, 1 px down) is
            // centred vertically; wider text wraps from the top.
            if (textSize.Width < textArea.Width)
            {
                // Text can be laid out on one line, so centre it.
                stringFormat.LineAlignment = StringAlignment.Center;
            }
            graphics.DrawString(this.Text, this.Font, textBrush, textArea, stringFormat);

            // Tidy up.
            pen.Dispose();
            textBrush.Dispose();
            backColourBrush.Dispose();

            // Call the base last.
            base.OnPaint(pe);
        }

        private void OnFocusChanged(object sender, EventArgs e)
        {
            // OnPaint's colours depend on Focused, so every focus change needs a repaint.
            this.Invalidate();
        }

        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Enter:
                    // Enter goes through the same path as a mouse click, and Handled stops further
                    // key processing.
                    OnClick(sender, new EventArgs());
                    e.Handled = true;
                    break;
            }
        }

	    private void OnClick(object sender, EventArgs e)
        {
            // Clicking takes focus, so the reversed colours show.
            if (!this.Focused)
            {
                this.Focus();
                this.Invalidate();
            }

            // Raised only when a handler is attached; the arguments carry 0 and the current Text.
            if (clicked != null)
                clicked(this, new CommandEventArgs(0, Text));
        }
    }
}
