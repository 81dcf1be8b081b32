/*
 * Draws a scrolling list in fixed 20-pixel rows, keeping the selected entry in the centre row and
 * painting it in inverted colours. The Items setter copies the array, sorts the copy if Sorted is
 * on, and sizes itemBounds to match. OnPaint fills itemBounds with the rectangle of each entry it
 * draws, and OnMouseDown hit-tests against them to select by text. The Up and Down keys, PageUp,
 * PageDown and the SelectedIndex setter move selectedIndex and repaint. An entry that starts with
 * ">" is drawn in the Symbol font with the marker removed.
 */
namespace Garribex.MilliKControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ListSelectionControl : System.Windows.Forms.Control
    {
        // Fields
        private const int itemHeight = 20;
        private string[] items = new string[0];
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Parallel to items, one rectangle per entry, rebuilt on each paint.
        /// </summary>
        private Rectangle[] itemBounds = new Rectangle[0];
        private bool sorted;
        /// <summary>
        /// Index into items. It is -1 after SelectedItem is set to a string that is not in the
        /// list.
        /// </summary>
        private int selectedIndex;

        // Methods
        public ListSelectionControl()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                // Up stops at entry 0 and Down stops at the last entry, so neither one wraps.
                case Keys.Up:
                {
                    if (this.selectedIndex > 0)
                    {
                        this.selectedIndex--;
                        base.Invalidate();
                    }
                    return;
                }
                case Keys.Down:
                {
                    if (this.selectedIndex < (this.items.Length - 1))
                    {
                        this.selectedIndex++;
                        base.Invalidate();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Hit-tests against the rectangles recorded in the last paint. Entries that were not
        /// drawn in the last paint have empty bounds and cannot match.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Every matching row is assigned in turn, but rows do not overlap, so at most one
            // matches.
            for (int i = 0; i < this.itemBounds.Length; i++)
            {
                if (this.itemBounds[i].Contains(e.X, e.Y))
                {
                    // The selection goes through the text setter, which picks the first equal
                    // entry, so clicking a later duplicate selects the earlier one.
                    this.SelectedItem = this.items[i];
                }
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            Font symbolFont = new Font("Symbol", 12f, FontStyle.Regular);
            if (this.items != null)
            {
                // This must run before the row loop, which refills only the rectangles of the
                // entries it draws this time.
                Array.Clear(this.itemBounds, 0, this.itemBounds.Length);
                StringFormat centerFormat = new StringFormat();
                centerFormat.Alignment = StringAlignment.Center;
                Graphics graphics = pe.Graphics;
                Pen borderPen = new Pen(System.Drawing.Color.DarkGray, 2f);
                Brush foreColorBrush = new SolidBrush(this.ForeColor);
                Brush backColorBrush = new SolidBrush(this.BackColor);
                // The 2-pixel border sits just inside the edge, and rows start 3 pixels in so they
                // do not cover it.
                graphics.DrawRectangle(borderPen, 1, 1, base.Width - 3, base.Height - 3);
                Rectangle rect = new Rectangle(3, 3, base.Width - 6, base.Height - 6);
                // Rows that fit inside the 3-pixel border. The centre row holds the selection.
                int rowCount = rect.Height / 20;
                int centerRow = rowCount / 2;
                // firstItemIndex is the first entry shown, firstItemRow the first row that shows
                // an entry, and lastItemRow the last such row. For example, with 7 rows, 3 items
                // and the selection at 0: centerRow=3, firstItemIndex=0, firstItemRow=3,
                // lastItemIndex=2, lastItemRow=5, so rows 3 to 5 show entries 0 to 2.
                int firstItemIndex = Math.Max(0, this.selectedIndex - centerRow);
                int firstItemRow = Math.Max(0, centerRow - (this.selectedIndex - firstItemIndex));
                // Near the end of the list, rows run out before entries do. With 7 rows, 10 items
                // and the selection at 8: firstItemIndex=5, firstItemRow=0,
                // lastItemIndex=min(11,9)=9 and lastItemRow=4. Rows 0 to 4 show entries 5 to 9,
                // and rows 5 and 6 are blank.
                int lastItemIndex = Math.Min(this.selectedIndex + ((rowCount - (centerRow + 1))), this.items.Length - 1);
                int lastItemRow = Math.Min(centerRow + (lastItemIndex - this.selectedIndex), rowCount);
                int itemIndex = firstItemIndex;
                for (int i = 0; i < rowCount; i++)
                {
                    Rectangle rowBounds = new Rectangle(3, 3 + (i * 20), base.Width - 6, 20);
                    // Rows outside the range of entries are filled with the background only, and
                    // itemIndex does not advance for them.
                    if ((i < firstItemRow) || (i > lastItemRow))
                    {
                        graphics.FillRectangle(backColorBrush, rowBounds);
                        continue;
                    }
                    string text = this.items[itemIndex].ToString();
                    // The ">" marker picks the Symbol font, and the marker itself is not drawn.
                    Font itemFont = text.StartsWith(">") ? symbolFont : this.Font;
                    if (text.StartsWith(">"))
                    {
                        text = text.Substring(1);
                    }
                    // Only the centre row shows the selected entry, drawn with a foreground fill
                    // and text in the background colour.
                    if (i == centerRow)
                    {
                        graphics.FillRectangle(foreColorBrush, rowBounds);
                        graphics.DrawString(text, itemFont, backColorBrush, rowBounds, centerFormat);
                        this.itemBounds[itemIndex] = rowBounds;
                        itemIndex++;
                        continue;
                    }
                    graphics.FillRectangle(backColorBrush, rowBounds);
                    graphics.DrawString(text, itemFont, foreColorBrush, rowBounds, centerFormat);
                    this.itemBounds[itemIndex] = rowBounds;
                    itemIndex++;
                }
                symbolFont.Dispose();
                borderPen.Dispose();
                foreColorBrush.Dispose();
                backColorBrush.Dispose();
                centerFormat.Dispose();
            }
        }

        public void PageUp()
        {
            // This uses the same row count as OnPaint, so one page moves a full screen. For
            // example, at Height 146 there are 7 rows, so a selection at 10 goes to 3, and a
            // selection at 2 stops at 0.
            int rowCount = (base.Height - 6) / 20;
            this.selectedIndex = Math.Max(0, this.selectedIndex - rowCount);
            base.Invalidate();
        }

        public void PageDown()
        {
            int rowCount = (base.Height - 6) / 20;
            // With no items this gives -1.
            this.selectedIndex = Math.Min(this.items.Length - 1, this.selectedIndex + rowCount);
            base.Invalidate();
        }

        // Properties
        public string[] Items
        {
            get
            {
                return this.items;
            }
            set
            {
                // A null value keeps the current list but still repaints.
                if (value != null)
                {
                    this.itemBounds = new Rectangle[value.Length];
                    // The control keeps its own copy, so sorting never reorders the caller's array
                    // and later edits to that array are not seen.
                    this.items = new string[value.Length];
                    Array.Copy(value, this.items, value.Length);
                    if (this.sorted)
                    {
                        Array.Sort<string>(this.items);
                    }
                    // An empty list keeps the old selectedIndex.
                    if (this.items.Length > 0)
                    {
                        this.selectedIndex = 0;
                    }
                }
                base.Invalidate();
            }
        }

        public bool Sorted
        {
            get
            {
                return this.sorted;
            }
            set
            {
                // Sorting happens only when the flag turns on. Turning it off leaves the current
                // order as it is.
                if (this.sorted != value)
                {
                    this.sorted = value;
                    if ((this.sorted && (this.items != null)))
                    {
                        Array.Sort<string>(this.items);
                        // Sorting moves entries away from their recorded rectangles, so the bounds
                        // are cleared until the next paint fills them again.
                        Array.Clear(this.itemBounds, 0, this.itemBounds.Length);
                        base.Invalidate();
                    }
                }
            }
        }

        public string SelectedItem
        {
            get
            {
                // The getter returns null when nothing valid is selected, for example when the
                // index is -1 after an unmatched SelectedItem.
                if (((this.items != null) && (this.selectedIndex >= this.items.GetLowerBound(0))) && (this.selectedIndex <= this.items.GetUpperBound(0)))
                {
                    return this.items[this.selectedIndex];
                }
                return null;
            }
            set
            {
                int foundIndex = -1;
                if (this.items != null)
                {
                    for (int i = this.items.GetLowerBound(0); i <= this.items.GetUpperBound(0); i++)
                    {
                        // String equality compares values, so the first entry equal to the text
                        // wins. With no match, the selection becomes -1.
                        if (this.items[i] == value)
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                }
                this.selectedIndex = foundIndex;
                base.Invalidate();
            }
        }

        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }
            set
            {
                // Out-of-range values are clamped: with 10 items, 50 becomes 9 and -4 becomes 0.
                // With no items the result is -1.
                this.selectedIndex = Math.Min(Math.Max(0, value), this.items.Length - 1);
                base.Invalidate();
            }
        }
    }


}
