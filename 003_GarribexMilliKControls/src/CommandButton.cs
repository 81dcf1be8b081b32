/*
 * Draws a custom button and reports presses. The whole client area is filled with ForeColor and
 * the Text is drawn centred in BackColor. When ReverseOnFocus is set and the button has focus, the
 * two colours swap. A mouse click and the Enter key both go through OnClick, which takes focus and
 * then raises Clicked with a CommandEventArgs holding index 0 and the button's Text. GotFocus and
 * LostFocus both force a repaint, so the colour swap follows the focus, and LineThickness sets how
 * far OnPaint insets the drawing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Garribex.MilliKControls
{
    public class CommandButton : System.Windows.Forms.Control
    {
        /// <summary>
        /// Backing delegate for Clicked; it is null while nothing is subscribed, and OnClick checks
        /// for that before invoking.
        /// </summary>
        private EventHandler<CommandEventArgs> clicked;

        public event EventHandler<CommandEventArgs> Clicked
        {
            add { clicked += value; }
            remove { clicked -= value; }
        }
    
        private System.ComponentModel.IContainer components = null;		

        private int lineThickness = 1;
        private bool reverseOnFocus = true;

        public CommandButton()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Values of zero or less throw; a valid value triggers a repaint so the new inset shows at
        /// once.
        /// </summary>
        public int LineThickness
        {
            get { return lineThickness; }

            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("The line thickness must be greater than zero.");
                }

                this.lineThickness = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The setter does not invalidate, so a change shows only on the next paint.
        /// </summary>
        public bool ReverseOnFocus
        {
            get { return reverseOnFocus; }
            set { reverseOnFocus = value; }
        }
    
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;

            // Half the thickness, truncated: a thickness of 3 gives an allowance of 1 and r = (1,
            // 1, Width-3, Height-3).
            int allowance = lineThickness / 2;
            Rectangle r = new Rectangle(allowance, allowance, ClientRectangle.Width - lineThickness, ClientRectangle.Height - lineThickness);

            Pen pen = new Pen(BackColor);
            g.DrawRectangle(pen, r);
            
            SolidBrush brush = new SolidBrush((Focused && reverseOnFocus) ? BackColor : ForeColor);
            
            // Don't fill back.
            r = new Rectangle(r.Left + 1, r.Top + 1, r.Width - 1, r.Height - 1);
            // With a thickness of 1 the allowance is 0, so r goes from (0, 0, W-1, H-1) to (1, 1,
            // W-2, H-2), and Inflate does nothing.
            r.Inflate(-allowance, -allowance);
            
            g.FillRectangle(brush, r);
         
            if (Focused && reverseOnFocus)
            {    
                // Focus rectangle gets drawn around the focused control.
                Pen focusPen = new Pen(Color.Black);
                // s is the fill area grown back by the allowance, so with a thickness of 1 it
                // traces the fill edge exactly.
                Rectangle s = new Rectangle(r.Left, r.Top, r.Width, r.Height);
                s.Inflate(allowance, allowance);
                g.DrawRectangle(focusPen, s);                                
                focusPen.Dispose();                
            }
    
            SizeF size = g.MeasureString(this.Text, Font);

            SolidBrush textBrush = new SolidBrush((Focused && reverseOnFocus) ? ForeColor : BackColor);
            System.Drawing.StringFormat format = new StringFormat( );
            format.Alignment = StringAlignment.Center;
            Rectangle textRectangle = r;
            textRectangle.Inflate(-2, -1);
   
            // Vertical centring applies only when the measured text fits the width; otherwise
            // LineAlignment keeps its default, so wrapped text starts at the top.
            if (size.Width < r.Width)
            {
                format.LineAlignment = StringAlignment.Center;
            }

            g.DrawString(this.Text, Font, textBrush, textRectangle, format);

            pen.Dispose();
            textBrush.Dispose();
            brush.Dispose();
            // The base call comes last, so Paint subscribers draw over the button.
            base.OnPaint(pe);
        }

        /// <summary>
        /// Wired to both GotFocus and LostFocus so the colours are repainted each time focus moves.
        /// </summary>
        private void OnFocusChanged(object sender, System.EventArgs e)
        {
            Invalidate();
        }

        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Enter follows the same path as a mouse click, including taking focus.
                    OnClick(sender, new EventArgs());
                    e.Handled = true;
                    break;
            }
        }

        private void OnClick(object sender, System.EventArgs e)
        {
            // The button gains focus and is repainted before the Clicked handlers run.
            if (!Focused)
            {
                Focus();
                Invalidate();
            }

            if (clicked != null)
            {
                // The index is always 0 for a single button; handlers tell buttons apart by sender
                // or Text.
                clicked(this, new CommandEventArgs(0, this.Text));
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Called once from the constructor; it sets the default colours and a 100x20 size, and
        /// wires the handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ForeColor = System.Drawing.Color.White;
            this.Size = new System.Drawing.Size(100, 20);
            this.Click += this.OnClick;
            this.GotFocus += this.OnFocusChanged;
            this.LostFocus += this.OnFocusChanged;
            this.KeyDown += this.OnKeyDown;
            this.ResumeLayout(false);
        }
    }
}
