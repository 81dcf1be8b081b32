/*
 * Draws a two-column grid menu: a label for each row on the left and the row's item string on the
 * right. Only the item column can be selected unless EditLabels is on, which lets Left and Right
 * switch sides. DoMeasure works out the row height, column widths and visible row count from the
 * font and client size. OnPaint and UpdateItem call it before drawing, and the scrolling code uses
 * its results. The selection lives in selectedIndex, selectedSide, startIndex and the cached
 * selectedItem text, which SelectionChanged refreshes. Menus chained through PreviousSelectionMenu
 * and NextSelectionMenu pass the cursor between each other and clear each other's selection on
 * click.
 */
namespace Garribex.MilliKControls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public class SelectionMenu : System.Windows.Forms.Control
    {
        // Fields
        private bool editLabels;
        private List<string> items = new List<string>();
        /// <summary>
        /// Width of the label column, set by DoMeasure.
        /// </summary>
        private int labelWidth;
        private List<string> labels = new List<string>();
        private int lineThickness = 1;
        /// <summary>
        /// Width of the widest label plus 10, and never less than minimumLabelWidth.
        /// </summary>
        private int maxLabelWidth;
        private int minimumLabelWidth;
        private bool mouseRightKeyEmulation;
        private SelectionMenu nextSelectionMenu;
        private SelectionMenu previousSelectionMenu;
        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// 0 is the label side and 1 the item side. It is forced back to 1 when EditLabels is
        /// turned off.
        /// </summary>
        private int selectedSide = 1;
        /// <summary>
        /// Text of the selected cell, kept in step by SelectionChanged and passed out in the edit
        /// and change events.
        /// </summary>
        private string selectedItem;
        /// <summary>
        /// Index of the entry shown in the top row.
        /// </summary>
        private int startIndex;
        private int textWidth;
        private System.ComponentModel.IContainer components;
        private System.Drawing.ContentAlignment itemAlignment = System.Drawing.ContentAlignment.TopCenter;
        private System.Drawing.ContentAlignment labelAlignment = System.Drawing.ContentAlignment.TopLeft;
        private int halfThickness;
        private int gridHeight;
        private int gridLeft;
        private int gridTop;
        private int gridWidth;
        private int itemHeight;
        /// <summary>
        /// Number of visible rows, capped at the item count. It stays zero until the first
        /// DoMeasure.
        /// </summary>
        private int itemsToDraw;

        // Events
        public event System.EventHandler<SelectionEditEventArgs> EditSelection;
        public event System.EventHandler<SelectionChangeEventArgs> ChangeSelection;
        public event System.EventHandler<FormatItemEventArgs> FormatItem;

        // Methods
        public SelectionMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This puts the last entry in the bottom row. For example, with 12 items and 5 visible
        /// rows, startIndex becomes 7 and the rows show entries 7 to 11. The row count comes from
        /// the most recent measure.
        /// </summary>
        public void MoveToEnd()
        {
            this.selectedIndex = this.items.Count - 1;
            this.startIndex = this.items.Count - this.itemsToDraw;
            this.SelectionChanged();
        }

        public void MoveToStart()
        {
            this.selectedIndex = 0;
            this.startIndex = 0;
            this.SelectionChanged();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            Graphics e = pe.Graphics;
            Font symbolFont = new Font("Symbol", 11f, FontStyle.Regular);
            // All the geometry used below comes from the fields this sets, so it has to come
            // first.
            this.DoMeasure(e);
            Rectangle rect = new Rectangle(this.gridLeft, this.gridTop, this.gridWidth, this.gridHeight);
            Pen penForeColour = new Pen(this.ForeColor, this.lineThickness);
            e.DrawRectangle(penForeColour, rect);
            // Draws separators between visible rows, one fewer than the row count, inside the
            // outer rectangle.
            for (int i = 0; i < (this.itemsToDraw - 1); i++)
            {
                int y = (i + 1) * this.itemHeight;
                e.DrawLine(penForeColour, this.gridLeft, y, (this.gridLeft + this.gridWidth) - this.lineThickness, y);
            }
            if (this.editLabels)
            {
                // The divider between labels and items is drawn only in edit mode. Otherwise the
                // grid itself starts right of the labels.
                e.DrawLine(penForeColour, this.labelWidth, this.gridTop, this.labelWidth, this.gridHeight);
            }
            SolidBrush foreBrush = new SolidBrush(this.ForeColor);
            SolidBrush backBrush = new SolidBrush(this.BackColor);
            // A selection scrolled above the top row gets no highlight. One below the visible rows
            // is not clipped here.
            if ((this.selectedIndex != -1) && (this.selectedIndex >= this.startIndex))
            {
                int x = 0;
                if (this.editLabels)
                {
                    // The highlight covers only the selected side: from 0 with labelWidth for
                    // labels, or from labelWidth with textWidth for items.
                    x = (this.selectedSide == 0) ? 0 : this.labelWidth;
                }
                else
                {
                    x = this.labelWidth;
                }
                int highlightY = (this.selectedIndex - this.startIndex) * this.itemHeight;
                int width = 0;
                if (this.editLabels)
                {
                    width = (this.selectedSide == 0) ? this.labelWidth : this.textWidth;
                }
                else
                {
                    width = this.textWidth;
                }
                Rectangle highlightRect = new Rectangle(x, highlightY, width, this.itemHeight);
                e.FillRectangle(foreBrush, highlightRect);
            }
            StringFormat textFormat = new StringFormat();
            // Labels that cannot be edited are always drawn in black, whatever ForeColor is.
            Brush nonSelectedItemBrush = new SolidBrush(System.Drawing.Color.Black);
            Brush customLabelBrush = null;
            Brush customItemBrush = null;
            switch (this.labelAlignment)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                {
                    textFormat.Alignment = StringAlignment.Near;
                    break;
                }
                case System.Drawing.ContentAlignment.TopCenter:
                {
                    textFormat.Alignment = StringAlignment.Center;
                    break;
                }
                case System.Drawing.ContentAlignment.TopRight:
                {
                    textFormat.Alignment = StringAlignment.Far;
                    break;
                }
            }
            // Rows are counted from the top, so startIndex plus a row can pass the end of labels.
            // For example, with 10 labels, startIndex 8 and 5 rows, entries 10 to 12 fall back to
            // empty text.
            int rowsToDraw = Math.Min(this.itemsToDraw, this.labels.Count);
            for (int j = 0; j < rowsToDraw; j++)
            {
                int labelY = j * this.itemHeight;
                int index = this.startIndex + j;
                // In edit mode a label is drawn in the background colour only when its row is
                // selected on side 0, so it shows against the highlight.
                Brush labelBrush = !this.editLabels ? nonSelectedItemBrush : (((index != this.selectedIndex) || (this.selectedSide != 0)) ? foreBrush : backBrush);
                string text = (index < this.labels.Count) ? this.labels[index] : "";
                if (this.FormatItem != null)
                {
                    Brush defaultLabelBrush = labelBrush;
                    // Every brush chosen above is a SolidBrush, which is what makes this cast
                    // hold.
                    FormatItemEventArgs args1 = new FormatItemEventArgs(index, 0, text, ((SolidBrush) defaultLabelBrush).Color);
                    this.FormatItem(this, args1);
                    text = args1.Text;
                    if (args1.ForegroundColour != ((SolidBrush) defaultLabelBrush).Color)
                    {
                        // Only the last replacement brush is kept in customLabelBrush for disposal.
                        // Brushes created for earlier rows are not disposed here.
                        labelBrush = customLabelBrush = new SolidBrush(args1.ForegroundColour);
                    }
                }
                if (text.StartsWith(">"))
                {
                    // Symbol-font labels are raised 2 pixels and drawn without textFormat, so
                    // LabelAlignment does not apply to them.
                    RectangleF symbolLabelBounds = new RectangleF(4f, labelY - 2, this.labelWidth - 8, this.itemHeight);
                    e.DrawString(text.Substring(1), symbolFont, labelBrush, symbolLabelBounds);
                }
                else
                {
                    RectangleF labelBounds = new RectangleF(4f, labelY, this.labelWidth - 8, this.itemHeight);
                    e.DrawString(text, this.Font, labelBrush, labelBounds, textFormat);
                }
            }
            switch (this.itemAlignment)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                {
                    textFormat.Alignment = StringAlignment.Near;
                    break;
                }
                case System.Drawing.ContentAlignment.TopCenter:
                {
                    textFormat.Alignment = StringAlignment.Center;
                    break;
                }
                case System.Drawing.ContentAlignment.TopRight:
                {
                    textFormat.Alignment = StringAlignment.Far;
                    break;
                }
            }
            // This is set only after the labels are drawn, so only items are centred vertically.
            textFormat.LineAlignment = StringAlignment.Center;
            rowsToDraw = Math.Min(this.itemsToDraw, this.items.Count);
            for (int k = 0; k < rowsToDraw; k++)
            {
                int itemY = k * this.itemHeight;
                int itemIndex = this.startIndex + k;
                // An item is inverted only when its row is selected on side 1.
                Brush itemBrush = (itemIndex == this.selectedIndex) && (this.selectedSide == 1) ? backBrush : foreBrush;
                string itemText = (itemIndex < this.items.Count) ? this.items[itemIndex] : "";
                if (itemText == null)
                {
                    itemText = "";
                }
                if (this.FormatItem != null)
                {
                    Brush defaultItemBrush = itemBrush;
                    FormatItemEventArgs args2 = new FormatItemEventArgs(itemIndex, 1, itemText, ((SolidBrush) defaultItemBrush).Color);
                    this.FormatItem(this, args2);
                    itemText = args2.Text;
                    if (args2.ForegroundColour != ((SolidBrush) defaultItemBrush).Color)
                    {
                        itemBrush = customItemBrush = new SolidBrush(args2.ForegroundColour);
                    }
                }
                if (itemText.StartsWith(">"))
                {
                    // Item text starts 6 pixels past the label column and is 12 pixels narrower
                    // than it, which keeps it clear of the grid lines. The Symbol variant is
                    // raised 1 pixel.
                    RectangleF symbolItemBounds = new RectangleF((this.labelWidth + this.halfThickness) + 6, itemY - 1, this.textWidth - 12, this.itemHeight);
                    e.DrawString(itemText.Substring(1), symbolFont, itemBrush, symbolItemBounds, textFormat);
                }
                else
                {
                    RectangleF itemBounds = new RectangleF((this.labelWidth + this.halfThickness) + 6, itemY, this.textWidth - 12, this.itemHeight);
                    e.DrawString(itemText, this.Font, itemBrush, itemBounds, textFormat);
                }
            }
            symbolFont.Dispose();
            penForeColour.Dispose();
            foreBrush.Dispose();
            backBrush.Dispose();
            nonSelectedItemBrush.Dispose();
            if (customLabelBrush != null)
            {
                customLabelBrush.Dispose();
            }
            if (customItemBrush != null)
            {
                customItemBrush.Dispose();
            }
            // The base call comes last, so Paint event handlers draw on top of the menu.
            base.OnPaint(pe);
        }

        /// <summary>
        /// Redraws a single row at once through CreateGraphics instead of invalidating the whole
        /// control. Unlike OnPaint, it raises no FormatItem.
        /// </summary>
        public void UpdateItem(int index)
        {
            Font symbolFont = new Font("Symbol", 11f, FontStyle.Regular);
            int visibleRow = index - this.startIndex;
            // Rows outside the visible window are skipped. For example, with startIndex 4 and 6
            // rows, index 3 maps to row -1 and index 10 to row 6, so both are skipped, while index
            // 9 maps to row 5 and is drawn.
            if ((index < 0) || (visibleRow < 0) || (visibleRow >= this.itemsToDraw))
            {
                symbolFont.Dispose();
                return;
            }
            using (Graphics graphics = base.CreateGraphics())
            {
                this.DoMeasure(graphics);
                Rectangle rect = new Rectangle(this.gridLeft, this.gridTop, this.gridWidth, this.gridHeight);
                Pen penForeColour = new Pen(this.ForeColor, this.lineThickness);
                graphics.DrawRectangle(penForeColour, rect);
                int y = visibleRow * this.itemHeight;
                // Only the lines above and below this row are redrawn, out to the right edge of
                // the client area.
                graphics.DrawLine(penForeColour, this.gridLeft, y, base.ClientRectangle.Right - this.lineThickness, y);
                y = (visibleRow + 1) * this.itemHeight;
                graphics.DrawLine(penForeColour, this.gridLeft, y, base.ClientRectangle.Right - this.lineThickness, y);
                SolidBrush foreBrush = new SolidBrush(this.ForeColor);
                SolidBrush backBrush = new SolidBrush(this.BackColor);
                int x = this.editLabels ? ((this.selectedSide == 0) ? 0 : this.labelWidth) : this.labelWidth;
                int highlightY = visibleRow * this.itemHeight;
                int width = this.editLabels ? ((this.selectedSide == 0) ? this.labelWidth : this.textWidth) : this.textWidth;
                Rectangle highlightRect = new Rectangle(x, highlightY, width, this.itemHeight);
                // The selected side's cell is filled with the foreground colour if selected, or
                // cleared to the background, which erases an old highlight.
                if (this.selectedIndex == index)
                {
                    graphics.FillRectangle(foreBrush, highlightRect);
                }
                else
                {
                    graphics.FillRectangle(backBrush, highlightRect);
                }
                StringFormat textFormat = new StringFormat();
                Brush blackBrush = new SolidBrush(System.Drawing.Color.Black);
                if (index < this.labels.Count)
                {
                    switch (this.labelAlignment)
                    {
                        case System.Drawing.ContentAlignment.TopLeft:
                        {
                            textFormat.Alignment = StringAlignment.Near;
                            break;
                        }
                        case System.Drawing.ContentAlignment.TopCenter:
                        {
                            textFormat.Alignment = StringAlignment.Center;
                            break;
                        }
                        case System.Drawing.ContentAlignment.TopRight:
                        {
                            textFormat.Alignment = StringAlignment.Far;
                            break;
                        }
                    }
                    int labelY = visibleRow * this.itemHeight;
                    Brush labelBrush = this.editLabels ? (((index == this.selectedIndex) && (this.selectedSide == 0)) ? backBrush : foreBrush) : blackBrush;
                    if (this.labels[index].StartsWith(">"))
                    {
                        RectangleF symbolLabelBounds = new RectangleF(4f, labelY - 2, this.labelWidth - 8, this.itemHeight);
                        graphics.DrawString(this.labels[index].Substring(1), symbolFont, labelBrush, symbolLabelBounds, textFormat);
                    }
                    else
                    {
                        RectangleF labelBounds = new RectangleF(4f, labelY, this.labelWidth - 8, this.itemHeight);
                        graphics.DrawString(this.labels[index], this.Font, labelBrush, labelBounds, textFormat);
                    }
                }
                if (index < this.items.Count)
                {
                    switch (this.itemAlignment)
                    {
                        case System.Drawing.ContentAlignment.TopLeft:
                        {
                            textFormat.Alignment = StringAlignment.Near;
                            break;
                        }
                        case System.Drawing.ContentAlignment.TopCenter:
                        {
                            textFormat.Alignment = StringAlignment.Center;
                            break;
                        }
                        case System.Drawing.ContentAlignment.TopRight:
                        {
                            textFormat.Alignment = StringAlignment.Far;
                            break;
                        }
                    }
                    textFormat.LineAlignment = StringAlignment.Center;
                    int itemY = visibleRow * this.itemHeight;
                    Brush itemBrush = (index == this.selectedIndex) && (this.selectedSide == 1) ? backBrush : foreBrush;
                    string itemText = this.items[index] ?? "";
                    if (itemText.StartsWith(">"))
                    {
                        RectangleF symbolItemBounds = new RectangleF((this.labelWidth + this.halfThickness) + 4, itemY - 1, this.textWidth - 8, this.itemHeight);
                        graphics.DrawString(itemText.Substring(1), symbolFont, itemBrush, symbolItemBounds, textFormat);
                    }
                    else
                    {
                        RectangleF itemBounds = new RectangleF((this.labelWidth + this.halfThickness) + 4, itemY, this.textWidth - 8, this.itemHeight);
                        graphics.DrawString(itemText, this.Font, itemBrush, itemBounds, textFormat);
                    }
                }
                symbolFont.Dispose();
                penForeColour.Dispose();
                blackBrush.Dispose();
                foreBrush.Dispose();
                backBrush.Dispose();
            }
        }

        public void DoMeasure(Graphics g)
        {
            // Row height is measured from a string holding every letter, so it does not depend on
            // which labels are present.
            SizeF textSize = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", this.Font);
            // The line thickness is added and the result rounded. For example, a height of 15.2
            // with thickness 1 gives (int)16.7 = 16.
            this.itemHeight = (int) ((textSize.Height + this.lineThickness) + 0.5);
            this.maxLabelWidth = 0;
            foreach (string str in this.labels)
            {
                textSize = g.MeasureString(str, this.Font);
                // Each label width is truncated to whole pixels before the widest one is taken.
                this.maxLabelWidth = Math.Max(this.maxLabelWidth, (int) textSize.Width);
            }
            this.maxLabelWidth += 10;
            if (this.maxLabelWidth < this.minimumLabelWidth)
            {
                this.maxLabelWidth = this.minimumLabelWidth;
            }
            this.halfThickness = this.lineThickness / 2;
            // For example, a client height of 100 with itemHeight 16 gives 6 rows, unless there
            // are fewer items.
            this.itemsToDraw = Math.Min(this.items.Count, base.ClientRectangle.Height / this.itemHeight);
            this.gridLeft = this.editLabels ? this.halfThickness : (this.maxLabelWidth + this.halfThickness);
            this.gridTop = this.halfThickness;
            this.gridWidth = this.editLabels ? (base.ClientRectangle.Width - this.lineThickness) : ((base.ClientRectangle.Width - this.lineThickness) - this.maxLabelWidth);
            this.gridHeight = this.itemHeight * this.itemsToDraw;
            // In edit mode the labels take the larger of their own width and half the grid. For
            // example, width 200 and thickness 1 give gridWidth 199, so with maxLabelWidth 60,
            // labelWidth is 99 and textWidth is 101.
            this.labelWidth = this.editLabels ? Math.Max(this.maxLabelWidth, this.gridWidth / 2) : this.maxLabelWidth;
            this.textWidth = base.ClientRectangle.Width - this.labelWidth;
        }

        /// <summary>
        /// The arrow keys belong to this menu: without this the framework spends them on moving
        /// the focus, and OnKeyDown never sees them.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Does nothing while there are no items. Each key it handles is marked Handled.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (this.items.Count != 0)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                    {
                        this.CursorUp();
                        e.Handled = true;
                        return;
                    }

                    case Keys.Down:
                    {
                        this.CursorDown();
                        e.Handled = true;
                        return;
                    }

                    case Keys.Enter:
                    {
                        if (this.EditSelection != null)
                        {
                            // Enter reports the current index, side and cached text without
                            // changing them.
                            this.EditSelection(this, new SelectionEditEventArgs(this.selectedIndex, this.selectedSide, this.selectedItem));
                        }
                        e.Handled = true;
                        return;
                    }

                    case Keys.Left:
                    {
                        if (this.editLabels)
                        {
                            // In edit mode, both Left and Right toggle the side between 0 and 1.
                            this.SelectedSide ^= 1;
                        }
                        else if (this.ChangeSelection != null)
                        {
                            this.ChangeSelection(this, new SelectionChangeEventArgs(this.selectedIndex, this.selectedItem, -1));
                        }
                        e.Handled = true;
                        return;
                    }

                    case Keys.Right:
                    {
                        if (this.editLabels)
                        {
                            this.SelectedSide ^= 1;
                        }
                        else if (this.ChangeSelection != null)
                        {
                            this.ChangeSelection(this, new SelectionChangeEventArgs(this.selectedIndex, this.selectedItem, 1));
                        }
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// When the click before this one landed on the already-selected row, it sent a Right step
        /// and set mouseRightKeyEmulation. This sends Left to undo that step before raising
        /// EditSelection, and in edit mode the toggle undoes the side switch.
        /// </summary>
        private void OnDoubleClick(object sender, EventArgs e)
        {
            if (this.selectedIndex != -1)
            {
                if (this.mouseRightKeyEmulation)
                {
                    this.OnKeyDown(this, new KeyEventArgs(Keys.Left));
                }
                if (this.EditSelection != null)
                {
                    this.EditSelection(this, new SelectionEditEventArgs(this.selectedIndex, this.selectedSide, this.selectedItem));
                }
            }
        }

        private int ItemUnderMouse()
        {
            // Reads the current cursor position rather than an event's coordinates.
            Point pt = base.PointToClient(System.Windows.Forms.Control.MousePosition);
            int halfLineThickness = this.lineThickness / 2;
            // For example, with itemHeight 16, thickness 1 and startIndex 3, a cursor at y=40
            // gives 40/16 = 2, so the entry is 5. Positions below the last entry return -1.
            int itemIndex = this.startIndex + ((pt.Y - halfLineThickness) / this.itemHeight);
            if ((itemIndex < 0) || (itemIndex >= this.items.Count))
            {
                itemIndex = -1;
            }
            return itemIndex;
        }

        /// <summary>
        /// Every path that moves the selection ends here, keeping selectedItem in step with the
        /// index and side.
        /// </summary>
        private void SelectionChanged()
        {
            if (this.selectedIndex == -1)
            {
                this.selectedItem = null;
            }
            else
            {
                // A selected label row that has no label gives empty text.
                this.selectedItem = (this.selectedSide == 0) ? ((this.selectedIndex < this.labels.Count) ? this.labels[this.selectedIndex] : "") : this.items[this.selectedIndex];
            }
            base.Invalidate();
        }

        private void OnClick(object sender, EventArgs e)
        {
            int previousIndex = this.selectedIndex;
            int clickedIndex = this.ItemUnderMouse();
            // A click on a different row, or on empty space, which gives -1, changes the selection
            // through the SelectedIndex property, so the bounds are checked and the view scrolls.
            if (clickedIndex != previousIndex)
            {
                this.SelectedIndex = clickedIndex;
                base.Focus();
                this.mouseRightKeyEmulation = false;
                // Clears the selection in every earlier menu of the chain. The check against this
                // stops the loop if the chain loops back.
                for (SelectionMenu previousMenu = this.previousSelectionMenu; (previousMenu != null) && (previousMenu != this); previousMenu = previousMenu.PreviousSelectionMenu)
                {
                    previousMenu.SelectedIndex = -1;
                }
                for (SelectionMenu nextMenu = this.nextSelectionMenu; nextMenu != null; nextMenu = nextMenu.NextSelectionMenu)
                {
                    if (nextMenu == this)
                    {
                        break;
                    }
                    // Clearing through the property also resets SelectedItem and repaints the
                    // other menu.
                    nextMenu.SelectedIndex = -1;
                }
            }
            else
            {
                // A second click on the selected row acts like the Right key and records that, for
                // OnDoubleClick to undo.
                this.OnKeyDown(this, new KeyEventArgs(Keys.Right));
                this.mouseRightKeyEmulation = true;
            }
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
            base.SuspendLayout();
            this.DoubleClick += new EventHandler(this.OnDoubleClick);
            this.Click += new EventHandler(this.OnClick);
            this.KeyDown += new KeyEventHandler(this.OnKeyDown);
            base.ResumeLayout(false);
        }

        private void CursorUp()
        {
            if (this.selectedIndex > 0)
            {
                this.selectedIndex--;
                // Scrolls up one row when the selection moves above the top row.
                if (this.selectedIndex < this.startIndex)
                {
                    this.startIndex--;
                }
            }
            else if (this.previousSelectionMenu != null)
            {
                // If the previous menu is empty nothing moves, though SelectionChanged still runs.
                if (this.previousSelectionMenu.items.Count > 0)
                {
                    // This menu gives up its selection, and the previous menu takes focus with its
                    // last entry selected. The side carries over only when both menus edit labels.
                    this.selectedIndex = -1;
                    this.previousSelectionMenu.Focus();
                    this.previousSelectionMenu.MoveToEnd();
                    if (this.editLabels && this.previousSelectionMenu.editLabels)
                    {
                        this.previousSelectionMenu.SelectedSide = this.SelectedSide;
                    }
                }
            }
            else
            {
                // With no previous menu, the selection wraps to this menu's last entry.
                this.MoveToEnd();
            }
            this.SelectionChanged();
        }

        private void CursorDown()
        {
            if (this.selectedIndex < (this.items.Count - 1))
            {
                this.selectedIndex++;
                // Scrolls once the selection passes the bottom row. For example, with startIndex 0
                // and 5 rows, moving to 5 gives 5-5 = 0 >= 0, so startIndex becomes 1.
                if ((this.selectedIndex - this.itemsToDraw) >= this.startIndex)
                {
                    this.startIndex++;
                }
            }
            else if (this.nextSelectionMenu != null)
            {
                if (this.nextSelectionMenu.items.Count > 0)
                {
                    this.selectedIndex = -1;
                    this.nextSelectionMenu.Focus();
                    this.nextSelectionMenu.MoveToStart();
                    if (this.editLabels && this.nextSelectionMenu.editLabels)
                    {
                        this.nextSelectionMenu.SelectedSide = this.SelectedSide;
                    }
                }
            }
            else
            {
                // With no next menu, the selection wraps to the first entry.
                this.MoveToStart();
            }
            this.SelectionChanged();
        }

        // Properties
        public bool EditLabels
        {
            get
            {
                return this.editLabels;
            }
            set
            {
                this.editLabels = value;
                if (!this.editLabels)
                {
                    // Labels cannot be selected without edit mode, so the selection returns to the
                    // item side.
                    this.selectedSide = 1;
                }
            }
        }

        public List<string> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                // The caller's list is kept as it is, so changes made to it later show at the next
                // paint.
                this.items = value;
                // A selection or scroll position past the new end is reset.
                if (this.selectedIndex >= this.items.Count)
                {
                    this.selectedIndex = -1;
                    this.selectedItem = null;
                }
                if (this.startIndex >= this.items.Count)
                {
                    this.startIndex = 0;
                }
                base.Invalidate();
            }
        }

        public System.Drawing.ContentAlignment ItemAlignment
        {
            get
            {
                return this.itemAlignment;
            }
            set
            {
                if (this.itemAlignment != value)
                {
                    this.itemAlignment = value;
                    base.Invalidate();
                }
            }
        }

        public System.Drawing.ContentAlignment LabelAlignment
        {
            get
            {
                return this.labelAlignment;
            }
            set
            {
                if (this.labelAlignment != value)
                {
                    this.labelAlignment = value;
                    base.Invalidate();
                }
            }
        }

        public List<string> Labels
        {
            get
            {
                return this.labels;
            }
            set
            {
                this.labels = value;
                base.Invalidate();
            }
        }

        public int LineThickness
        {
            get
            {
                return this.lineThickness;
            }
            set
            {
                // Zero or negative values are rejected.
                if (value <= 0)
                {
                    throw new System.ArgumentOutOfRangeException("The line thickness must be greater than zero.");
                }
                this.lineThickness = value;
                base.Invalidate();
            }
        }

        public int MinimumLabelWidth
        {
            get
            {
                return this.minimumLabelWidth;
            }
            set
            {
                if (this.minimumLabelWidth != value)
                {
                    // This is a floor for the label column width, applied in DoMeasure.
                    this.minimumLabelWidth = value;
                    base.Invalidate();
                }
            }
        }

        public SelectionMenu NextSelectionMenu
        {
            get
            {
                return this.nextSelectionMenu;
            }
            set
            {
                // Setting a link does not set the matching reverse link on the other menu, so
                // chains must be linked both ways.
                this.nextSelectionMenu = value;
            }
        }

        public SelectionMenu PreviousSelectionMenu
        {
            get
            {
                return this.previousSelectionMenu;
            }
            set
            {
                this.previousSelectionMenu = value;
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
                // Values from -1 to Count-1 are allowed. Anything else throws.
                if ((value < -1) || (value >= this.items.Count))
                {
                    throw new System.ArgumentOutOfRangeException("The selected index must be in the range -1 to one less than the number of items");
                }
                this.selectedIndex = value;
                // Scrolls when the selection lies outside the visible rows.
                if ((this.itemsToDraw > 0) && ((this.selectedIndex - this.startIndex) >= this.itemsToDraw))
                {
                    // Scrolls so the selection lands in the bottom row. For example, with 5 rows,
                    // startIndex 0 and value 7, startIndex becomes 3 and rows show entries 3 to 7.
                    // Before the first measure itemsToDraw is 0, and no scrolling happens.
                    this.startIndex = this.selectedIndex - this.itemsToDraw + 1;
                }
                else if ((this.selectedIndex != -1) && (this.selectedIndex < this.startIndex))
                {
                    this.startIndex = this.selectedIndex;
                }
                this.SelectionChanged();
            }
        }

        public string SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                // The value is always checked against items, even on side 0.
                if ((value != null) && !this.items.Contains(value))
                {
                    throw new System.ArgumentException("The string was not found in the items.");
                }
                this.selectedItem = value;
                if (this.selectedItem == null)
                {
                    this.selectedIndex = -1;
                }
                else
                {
                    // On side 0 the index comes from labels, so text that is in items but not
                    // among the labels gives -1. Duplicates pick the first match, and the view
                    // does not scroll here.
                    this.selectedIndex = (this.selectedSide == 0) ? this.labels.IndexOf(this.selectedItem) : this.items.IndexOf(this.selectedItem);
                }
                base.Invalidate();
            }
        }

        public int SelectedSide
        {
            get
            {
                return this.selectedSide;
            }
            set
            {
                // Only 0 (labels) and 1 (items) are accepted. The cached text is refreshed for the
                // new side.
                if ((value != 0) && (value != 1))
                {
                    throw new System.ArgumentOutOfRangeException("The selected side must be 0 or 1 (left or right)");
                }
                this.selectedSide = value;
                this.SelectionChanged();
            }
        }
    }


}
