/*
 * A focusable control that shows one string from a list and steps through the list with Up, Down,
 * Enter or a click. The selection is held in two fields, selectedIndex and selectedItem, which
 * both selection setters keep in step; each setter raises SelectionChanged and repaints. The key
 * and click handlers change the selection only through SelectedIndex, so every step raises the
 * event. InitializeComponent wires the click, focus and key handlers, and painting swaps the fill
 * and text colours depending on focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Garribex.MilliKControls
{
    public class SelectionButton : Control
    {
        /// <summary>
        /// Backing delegate for SelectionChanged; it stays null until a handler is added.
        /// </summary>
        private EventHandler<SelectionChangedEventArgs> eventHandlers;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged
        {
            // Synchronized locks on the instance around add and remove, so concurrent subscribers
            // combine the delegate one at a time.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.eventHandlers += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.eventHandlers -= value;
            }
        }

        public SelectionButton()
        {
            InitializeComponent();
        }

        #region Properties
        private List<String> items = new List<String>();

        /// <summary>
        /// The items that are can be selected
        /// </summary>
        public List<String> Items
        {
            get { return items; }
            set
            {
                // Replacing the list clears the selection when its index lies beyond the new items.
                items = value;
                // When the old index still fits the new list, selectedIndex and selectedItem are
                // left as they were and SelectionChanged is not raised.
                if (items != null && selectedIndex >= items.Count)
                {
                    // Example: index 4 with a new three-item list becomes -1.
                    selectedIndex = -1;
                    selectedItem = null;
                }
                Invalidate();
            }
        }

        private String selectedItem = null;
        private Int32 selectedIndex = -1;

        /// <summary>
        /// The index of the selected item
        /// </summary>
        public Int32 SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // For three items the accepted values are -1, 0, 1 and 2, where -1 clears the
                // selection.
                if (value < -1 || value >= items.Count)
                {
                    throw new ArgumentOutOfRangeException("The selected index must be in the range -1 to one less than the number of items");
                }
                selectedIndex = value;
                if (selectedIndex == -1)
                {
                    selectedItem = null;
                }
                else
                {
                    selectedItem = items[selectedIndex];
                }
                // Raised on every set, even when the value equals the current one.
                if (this.eventHandlers != null)
                    this.eventHandlers(this, new SelectionChangedEventArgs(selectedIndex, selectedItem));
                Invalidate();
            }
        }

        /// <summary>
        /// The selected item
        /// </summary>
        public String SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Contains and IndexOf use string equality, so with duplicate strings the first
                // match's index is taken.
                if (value != null && !items.Contains(value))
                {
                    throw new ArgumentException("The string was not found in the items.");
                }
                selectedItem = value;
                if (selectedItem == null)
                {
                    selectedIndex = -1;
                }
                else
                {
                    selectedIndex = items.IndexOf(selectedItem);
                }
                if (this.eventHandlers != null)
                    this.eventHandlers(this, new SelectionChangedEventArgs(selectedIndex, selectedItem));
                Invalidate();
            }
        }

        private Int32 lineThickness = 1;
        /// <summary>
        /// The thickness of the rectangle around the selection
        /// </summary>
        public Int32 LineThickness
        {
            get { return lineThickness; }
            set
            {
                // The outline and inset rectangles in OnPaint are sized from this value, so it
                // must be at least 1.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("The line thickness must be greater than zero.");
                }
                lineThickness = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Read only by OnKeyDown, and only for the Enter key.
        /// </summary>
        private Boolean returnChangesSelection = true;
        /// <summary>
        /// A flag indicating that pressing return (on the keyboard) or selection (see Footswitch) changes
        /// the selected item so that SelectionChanged is raised: if false, Return just exits the control
        /// </summary>
        public Boolean ReturnChangesSelection
        {
            get { return returnChangesSelection; }
            set { returnChangesSelection = value; }
        }

        #endregion

        #region Control Methods

        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            // Integer division: thickness 1 gives 0 and thickness 3 gives 1. Example: a 50x20
            // control with thickness 3 gets an outer rectangle at (1,1) of 47x17.
            Int32 halfline = lineThickness / 2;
            Rectangle outerRectangle = new Rectangle(halfline, halfline, ClientRectangle.Width - lineThickness, ClientRectangle.Height - lineThickness);
            // One pixel wide in BackColor, covering the edge that the focused outline drew.
            Pen erasePen = new Pen(this.BackColor);
            g.DrawRectangle(erasePen, outerRectangle);

            // Focused shows BackColor fill with ForeColor text, and unfocused swaps the two, so
            // the defaults give white text on dark grey when focused.
            SolidBrush focusedBrush = new SolidBrush(this.Focused ? this.BackColor : this.ForeColor);
            // Starts one pixel inside the outer rectangle, then shrinks by halfline each side.
            // Example with thickness 3: (1,1,47,17) becomes (2,2,46,16), then (3,3,44,14).
            Rectangle interiorRectangle = new Rectangle(outerRectangle.Left + 1, outerRectangle.Top + 1, outerRectangle.Width - 1, outerRectangle.Height - 1);
            interiorRectangle.Inflate(-halfline, -halfline);
            g.FillRectangle(focusedBrush, interiorRectangle);
            if (this.Focused)
            {
                Pen blackPen = new Pen(Color.Black);
                Rectangle blackOutline = new Rectangle(outerRectangle.Left, outerRectangle.Top, outerRectangle.Width, outerRectangle.Height);
                // Grows by halfline so the black frame sits back toward the control edge.
                blackOutline.Inflate(halfline, halfline);
                g.DrawRectangle(blackPen, blackOutline);
                blackPen.Dispose();
            }

            SizeF selectedItemTextSize = g.MeasureString(selectedItem, this.Font);
            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Center;
            Rectangle textArea = outerRectangle;
            textArea.Inflate(-2, -1); //Account for the fact that the font doesn't use the entire text box
            // Text that fits the width is centred vertically; wider text wraps from the top of
            // textArea.
            if (selectedItemTextSize.Width < outerRectangle.Width)
            {
                textFormat.LineAlignment = StringAlignment.Center;
            }
            SolidBrush textBrush = new SolidBrush(this.Focused ? this.ForeColor : this.BackColor);
            if (selectedItem != null) //Avoid the exception
            {
                g.DrawString(selectedItem, this.Font, textBrush, textArea, textFormat);
            }
            erasePen.Dispose();
            textBrush.Dispose();
            focusedBrush.Dispose();
            base.OnPaint(pe);
        }

        private void OnFocusChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Up and Down belong to this button: without this the framework spends them on moving the
        /// focus, and OnKeyDown never sees them.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            //Don't bother trying to handle it if there are no items
            if (items.Count == 0)
            {
                return;
            }

            if (e.KeyCode == Keys.Up) //Scroll back
            {
                // Up wraps backwards, so for three items index 0 or -1 becomes 2. Going through
                // SelectedIndex raises SelectionChanged.
                if (selectedIndex > 0)
                {
                    this.SelectedIndex--;
                }
                else
                {
                    this.SelectedIndex = this.items.Count - 1;
                }
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Down) //Scroll forwards
            {
                // Handled stays false here, so the Enter key passes on unchanged.
                if (e.KeyCode == Keys.Enter && !this.returnChangesSelection)
                {
                    //User doesn't want Return trapped by this control
                    return;
                }

                // Down and Enter wrap forwards: the last index becomes 0, and -1 becomes 0.
                if (selectedIndex < items.Count - 1)
                {
                    this.SelectedIndex++;
                }
                else
                {
                    this.SelectedIndex = 0;
                }
                e.Handled = true;
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            // The first click only takes focus; a click on an already focused control advances the
            // selection like Down.
            if (this.Focused)
            {
                // Reuses the Down path, so a click wraps the same way and does nothing when the
                // list is empty.
                OnKeyDown(this, new KeyEventArgs(Keys.Down)); //If already focused, we select
            }
            else
            {
                this.Focus();
                Invalidate();
            }
        }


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

        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets the default colours and a 50x20 size, and attaches the handlers that the rest of
        /// the control relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.BackColor = Color.DarkGray;
            this.ForeColor = Color.White;
            this.Size = new System.Drawing.Size(50, 20);
            this.Click += new System.EventHandler(this.OnClick);
            this.GotFocus += new System.EventHandler(this.OnFocusChanged);
            this.LostFocus += new System.EventHandler(this.OnFocusChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
