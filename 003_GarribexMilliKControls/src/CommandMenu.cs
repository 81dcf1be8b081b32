/*
 * Draws a vertical list of strings in equal-height rows separated by lines, with at most one
 * selected row drawn inverted. Selection lives in selectedIndex and selectedItem, which the
 * SelectedIndex and SelectedItem setters keep in step, and replacing Items clears both. Up and
 * Down move the selection and wrap around, a click selects the row under the mouse, and Enter or a
 * double-click raises ExecuteCommand with the index and text. OnPaint computes itemHeight and
 * ItemUnderMouse reuses it, so hit-testing relies on an earlier paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace Garribex.MilliKControls
{
    public class CommandMenu : System.Windows.Forms.ScrollableControl
    {
        /// <summary>
        /// The Items getter hands out this same list, so callers can edit it in place; such edits
        /// neither repaint nor touch the current selection.
        /// </summary>
        private List<string>        items = new List<string>();
        /// <summary>
        /// -1 means no row is selected, and selectedItem is then null.
        /// </summary>
        private int                 selectedIndex = -1;
        private string              selectedItem;
        /// <summary>
        /// Set on every paint and read by ItemUnderMouse to turn a mouse y into a row.
        /// </summary>
        private int                 itemHeight;
        private int                 lineThickness = 1;
        private EventHandler<CommandEventArgs> executeCommand;

        public event EventHandler<CommandEventArgs> ExecuteCommand
        {
            add { executeCommand += value; }
            remove { executeCommand -= value; }
        }
    
        private System.ComponentModel.IContainer components = null;

        public CommandMenu()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        public List<string> Items
        {
            get { return items; }
            // Replacing the list resets the selection, because the old index may not fit the new
            // items.
            set { items = value; selectedIndex = -1; selectedItem = null; Invalidate(); }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set 
            { 
                // With 3 items this accepts -1, 0, 1 and 2; anything else throws before any state
                // changes.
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
                    selectedItem = this.items[selectedIndex];
                }

                Invalidate();
            }
        }

        public string SelectedItem
        {
            get
            {
                return selectedItem;
            }

            set
            {
                // Null clears the selection; any other string must already be in the list.
                if (value != null && !(items.Contains(value)))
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
                    // If a string appears twice, IndexOf selects its first occurrence.
                    selectedIndex = items.IndexOf(selectedItem);
                }

                Invalidate();
            }
        }

        public int LineThickness
        {
            get { return lineThickness; }

            set
            { 
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("The line thickness must be greater than zero.");
                }

                lineThickness = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;

            // Measuring a fixed full alphabet gives a row height that does not depend on the text
            // of any item.
            SizeF size = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", Font);
            // For example, a height of 13.6 with a thickness of 1 gives (int)15.1 = 15.
            itemHeight = (int)(size.Height + lineThickness + 0.5);
// +0.5 is the usual 'trick' to round towards the nearest pixel since the conversion from float -> int truncates.
// Because we want the lines between the items to align nicely, we need an integer item height.

            // Arrange so that the edge of the region is half way through the frame's thickness.
            int allowance = lineThickness / 2;
            // The frame spans only the rows (itemHeight times the count), not the whole client
            // height; with no items its height is 0.
            Rectangle r = new Rectangle(allowance, allowance, ClientRectangle.Width - lineThickness, itemHeight * items.Count);   
               
            Pen pen = new Pen(ForeColor, lineThickness);           
            g.DrawRectangle(pen, r);

            // Draw the lines between the items.        
            int itemNumber;            
            // n items need n-1 separators; with itemHeight 15 and 3 items, the lines fall at y =
            // 15 and 30.
            for (itemNumber = 0; itemNumber < items.Count - 1; ++itemNumber)
            {                
                int y = (itemNumber + 1) * itemHeight;
                g.DrawLine(pen, allowance, y, ClientRectangle.Right - lineThickness, y);
            }

            SolidBrush brush = new SolidBrush(ForeColor);
            SolidBrush backBrush = new SolidBrush(BackColor);

            // Draw the selection background
            if (selectedIndex != -1)
            {
                // The selection fill is painted after the separators, so it covers the lines along
                // the selected row.
                g.FillRectangle(brush, allowance, selectedIndex * itemHeight, ClientRectangle.Width - lineThickness, itemHeight);
            }

            // Draw the items.
            System.Drawing.StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            for (itemNumber = 0; itemNumber < items.Count; ++itemNumber)
            {
                // The selected row uses the background colour for its text so it stands out
                // against the ForeColor fill.
                Brush b = (itemNumber == selectedIndex) ? backBrush : brush;
                RectangleF rect = new RectangleF(allowance, itemNumber * itemHeight, ClientRectangle.Width - lineThickness, itemHeight);
                g.DrawString(items[itemNumber], Font, b, rect, format);
            }

            pen.Dispose();
            brush.Dispose();
            backBrush.Dispose();
            base.OnPaint(pe);
        }

        /// <summary>
        /// Up and Down belong to this menu: without this the framework spends them on moving the
        /// focus, and OnKeyDown never sees them.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // With no items every key is ignored and left unhandled, which also avoids setting
            // SelectedIndex to -1 by wrapping.
            if (items.Count == 0)
            {
                return;
            }
           
            switch (e.KeyCode)
            {
                case Keys.Up:
                    // Up from row 0, or from no selection, wraps to the last row: with 4 items it
                    // goes to 3.
                    if (selectedIndex > 0)
                    {
                        // Going through the property rather than the field keeps selectedItem in
                        // step and repaints.
                        --SelectedIndex;
                    }
                    else
                    {
                        SelectedIndex = items.Count - 1;
                    }
                    e.Handled = true;
                    break;

                case Keys.Down:
                    // Down from the last row wraps to 0, and from no selection (-1) it also lands
                    // on 0.
                    if (selectedIndex < items.Count - 1)
                    {
                        ++SelectedIndex;
                    }
                    else
                    {
                        SelectedIndex = 0;
                    }
                    e.Handled = true;
                    break;

                case Keys.Enter:
                    if (executeCommand != null)
                    {
                        // Unlike a double-click, Enter raises the event even with no selection,
                        // passing -1 and null.
                        executeCommand(this, new CommandEventArgs(selectedIndex, selectedItem));
                    }
                    e.Handled = true;
                    break;
            }
        }

        private void OnClick(object sender, System.EventArgs e)
        {
            // A click below the last item, or outside the items, clears the selection. The click
            // takes the focus, so the keys then reach this menu.
            SelectedIndex = ItemUnderMouse();
            // Taking focus lets the arrow and Enter keys reach OnKeyDown afterwards.
            Focus();
        }

        private void OnDoubleClick(object sender, System.EventArgs e)
        {
            // A double-click with no row selected raises nothing.
            if (selectedIndex == -1)
            {
                return;
            }

            if (executeCommand != null)
            {
                executeCommand(this, new CommandEventArgs(selectedIndex, selectedItem));
            }
        }

        private int ItemUnderMouse()
        {   
            Point p = PointToClient(Control.MousePosition);
            int allowance = lineThickness / 2;
            // With a thickness of 3 (allowance 1) and itemHeight 15, a mouse y of 31 gives 30 / 15
            // = row 2.
            int index = (p.Y - allowance) / itemHeight;
            // Positions past the last row map to -1, which clears the selection in OnClick.
            if (index < 0 || index >= items.Count)
            {
                index = -1;
            }
           
            return index;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Only wires the click, double-click and key handlers; colours and size stay at the
        /// control defaults.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.DoubleClick += this.OnDoubleClick;
            this.Click += this.OnClick;
            this.KeyDown += this.OnKeyDown;
            this.ResumeLayout(false);
        }
    }
}
