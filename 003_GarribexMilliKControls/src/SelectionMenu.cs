namespace Garribex.MilliKControls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A two-column list control with labels on the left (side 0) and items on the right (side 1).
    /// Only the item column is selectable unless EditLabels is set. Menus can be chained through
    /// PreviousSelectionMenu and NextSelectionMenu so the cursor runs from one list into the next.
    /// </summary>
    public class SelectionMenu : System.Windows.Forms.Control
    {
        // Fields
        private bool editLabels;
        private List<string> items = new List<string>();
        private int labelWidth;
        private List<string> labels = new List<string>();
        private int lineThickness = 1;
        private int maxLabelWidth;
        private int minimumLabelWidth;
        private bool mouseRightKeyEmulation;
        private SelectionMenu nextSelectionMenu;
        private SelectionMenu previousSelectionMenu;
        /// <summary>
        /// -1 means nothing is selected. Otherwise this must stay below items.Count, as the
        /// SelectedIndex setter enforces.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// 0 selects the label column and 1 selects the item column. Any value other than 1 only
        /// takes effect while EditLabels is true.
        /// </summary>
        private int selectedSide = 1;
        private string selectedItem;
        /// <summary>
        /// Index of the first visible row. Row r on screen shows entry startIndex + r.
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
        /// Selects the last entry and scrolls so the last itemsToDraw entries fill the view. For
        /// example, with 10 items and 4 rows visible, startIndex becomes 6. itemsToDraw comes from
        /// the last DoMeasure, so it can be stale before the first paint.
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

        /// <summary>
        /// Paint runs in a fixed order: the grid, then the highlight block, then labels, then
        /// items. The highlight must come before the text, because selected text is drawn in the
        /// back colour on top of it.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            Graphics e = pe.Graphics;
            Font font1 = new Font("Symbol", 11f, FontStyle.Regular);
            // Row height, column widths and itemsToDraw are recomputed on every paint, so font,
            // size or list changes take effect here.
            this.DoMeasure(e);
            Rectangle rect = new Rectangle(this.gridLeft, this.gridTop, this.gridWidth, this.gridHeight);
            Pen penForeColour = new Pen(this.ForeColor, (float) this.lineThickness);
            e.DrawRectangle(penForeColour, rect);
            // Only the interior separators are drawn, one fewer than the number of rows. The outer
            // rectangle already closes the top and bottom.
            for (int i = 0; i < (this.itemsToDraw - 1); i++)
            {
                int y = (i + 1) * this.itemHeight;
                e.DrawLine(penForeColour, this.gridLeft, y, (this.gridLeft + this.gridWidth) - this.lineThickness, y);
            }
            if (this.editLabels)
            {
                e.DrawLine(penForeColour, this.labelWidth, this.gridTop, this.labelWidth, this.gridHeight);
            }
            SolidBrush foreBrush = new SolidBrush(this.ForeColor);
            SolidBrush brush3 = new SolidBrush(this.BackColor);
            // A selection scrolled above the view is not highlighted. A selection below the view
            // would be drawn outside the grid.
            if ((this.selectedIndex != -1) && (this.selectedIndex >= this.startIndex))
            {
                int x = 0;
                if (this.editLabels)
                {
                    x = (this.selectedSide == 0) ? 0 : this.labelWidth;
                }
                else
                {
                    x = this.labelWidth;
                }
                int num3 = (this.selectedIndex - this.startIndex) * this.itemHeight;
                int width = 0;
                if (this.editLabels)
                {
                    width = (this.selectedSide == 0) ? this.labelWidth : this.textWidth;
                }
                else
                {
                    width = this.textWidth;
                }
                Rectangle rectangle2 = new Rectangle(x, num3, width, this.itemHeight);
                e.FillRectangle(foreBrush, rectangle2);
            }
            StringFormat format1 = new StringFormat();
            Brush nonSelectedItemBrush = new SolidBrush(System.Drawing.Color.Black);
            Brush brush5 = null;
            Brush brush6 = null;
            switch (this.labelAlignment)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                {
                    format1.Alignment = StringAlignment.Near;
                    break;
                }
                case System.Drawing.ContentAlignment.TopCenter:
                {
                    format1.Alignment = StringAlignment.Center;
                    break;
                }
                case System.Drawing.ContentAlignment.TopRight:
                {
                    format1.Alignment = StringAlignment.Far;
                    break;
                }
            }
            int num5 = Math.Min(this.itemsToDraw, this.labels.Count);
            for (int j = 0; j < num5; j++)
            {
                int num8 = j * this.itemHeight;
                int index = this.startIndex + j;
                // Labels are drawn black while they cannot be selected. In edit mode they use the
                // fore colour, and the selected label uses the back colour so it shows against the
                // highlight.
                Brush brush7 = !this.editLabels ? nonSelectedItemBrush : (((index != this.selectedIndex) || (this.selectedSide != 0)) ? foreBrush : brush3);
                string text = (index < this.labels.Count) ? this.labels[index] : "";
                // The handler may replace the text and colour. A new brush is created only when
                // the colour changes, and it is disposed at the end of the paint.
                if (this.FormatItem != null)
                {
                    Brush brush8 = brush7;
                    FormatItemEventArgs args1 = new FormatItemEventArgs(index, 0, text, ((SolidBrush) brush8).Color);
                    this.FormatItem(this, args1);
                    text = args1.Text;
                    if (args1.ForegroundColour != ((SolidBrush) brush8).Color)
                    {
                        // Only the last replacement brush is kept in brush5 for disposal. Brushes
                        // created for earlier rows are not disposed here.
                        brush7 = brush5 = new SolidBrush(args1.ForegroundColour);
                    }
                }
                // A leading ">" means the rest of the text is drawn in the Symbol font. The
                // rectangle is nudged up 2 pixels for that font.
                if (text.StartsWith(">"))
                {
                    RectangleF ef1 = new RectangleF(4f, (float) (num8 - 2), (float) (this.labelWidth - 8), (float) this.itemHeight);
                    e.DrawString(text.Substring(1), font1, brush7, ef1);
                }
                else
                {
                    RectangleF ef2 = new RectangleF(4f, (float) num8, (float) (this.labelWidth - 8), (float) this.itemHeight);
                    e.DrawString(text, this.Font, brush7, ef2, format1);
                }
            }
            switch (this.itemAlignment)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                {
                    format1.Alignment = StringAlignment.Near;
                    break;
                }
                case System.Drawing.ContentAlignment.TopCenter:
                {
                    format1.Alignment = StringAlignment.Center;
                    break;
                }
                case System.Drawing.ContentAlignment.TopRight:
                {
                    format1.Alignment = StringAlignment.Far;
                    break;
                }
            }
            // Vertical centring applies to the item column only. It is set after the labels have
            // been drawn.
            format1.LineAlignment = StringAlignment.Center;
            num5 = Math.Min(this.itemsToDraw, this.items.Count);
            for (int k = 0; k < num5; k++)
            {
                int num10 = k * this.itemHeight;
                int num11 = this.startIndex + k;
                Brush brush9 = (num11 == this.selectedIndex) && (this.selectedSide == 1) ? brush3 : foreBrush;
                string text2 = (num11 < this.items.Count) ? this.items[num11] : "";
                // A null entry in Items is drawn as an empty cell rather than throwing.
                if (text2 == null)
                {
                    text2 = "";
                }
                if (this.FormatItem != null)
                {
                    Brush brush11 = brush9;
                    FormatItemEventArgs args2 = new FormatItemEventArgs(num11, 1, text2, ((SolidBrush) brush11).Color);
                    this.FormatItem(this, args2);
                    text2 = args2.Text;
                    if (args2.ForegroundColour != ((SolidBrush) brush11).Color)
                    {
                        brush9 = brush6 = new SolidBrush(args2.ForegroundColour);
                    }
                }
                if (text2.StartsWith(">"))
                {
                    RectangleF ef3 = new RectangleF((float) ((this.labelWidth + this.halfThickness) + 6), (float) (num10 - 1), (float) (this.textWidth - 12), (float) this.itemHeight);
                    e.DrawString(text2.Substring(1), font1, brush9, ef3, format1);
                }
                else
                {
                    RectangleF ef4 = new RectangleF((float) ((this.labelWidth + this.halfThickness) + 6), (float) num10, (float) (this.textWidth - 12), (float) this.itemHeight);
                    e.DrawString(text2, this.Font, brush9, ef4, format1);
                }
            }
            font1.Dispose();
            penForeColour.Dispose();
            foreBrush.Dispose();
            brush3.Dispose();
            nonSelectedItemBrush.Dispose();
            if (brush5 != null)
            {
                brush5.Dispose();
            }
            if (brush6 != null)
            {
                brush6.Dispose();
            }
            base.OnPaint(pe);
        }

        /// <summary>
        /// Redraws a single row without invalidating the whole control. Indices outside the visible
        /// window are ignored. The text insets here are 4 and 8 pixels, against 6 and 12 in
        /// OnPaint, so a row redrawn this way can sit slightly differently.
        /// </summary>
        public void UpdateItem(int index)
        {
            Font font1 = new Font("Symbol", 11f, FontStyle.Regular);
            int num = index - this.startIndex;
            if ((index < 0) || (num < 0) || (num >= this.itemsToDraw))
            {
                font1.Dispose();
                return;
            }
            using (Graphics graphics = base.CreateGraphics())
            {
                this.DoMeasure(graphics);
                Rectangle rect = new Rectangle(this.gridLeft, this.gridTop, this.gridWidth, this.gridHeight);
                Pen penForeColour = new Pen(this.ForeColor, (float) this.lineThickness);
                graphics.DrawRectangle(penForeColour, rect);
                int y = num * this.itemHeight;
                graphics.DrawLine(penForeColour, this.gridLeft, y, base.ClientRectangle.Right - this.lineThickness, y);
                y = (num + 1) * this.itemHeight;
                graphics.DrawLine(penForeColour, this.gridLeft, y, base.ClientRectangle.Right - this.lineThickness, y);
                SolidBrush foreBrush = new SolidBrush(this.ForeColor);
                SolidBrush backBrush = new SolidBrush(this.BackColor);
                int x = this.editLabels ? ((this.selectedSide == 0) ? 0 : this.labelWidth) : this.labelWidth;
                int num3 = num * this.itemHeight;
                int width = this.editLabels ? ((this.selectedSide == 0) ? this.labelWidth : this.textWidth) : this.textWidth;
                Rectangle rectangle2 = new Rectangle(x, num3, width, this.itemHeight);
                // The highlight block is filled in the fore colour for the selected row, or in the
                // back colour otherwise, to erase any earlier highlight.
                if (this.selectedIndex == index)
                {
                    graphics.FillRectangle(foreBrush, rectangle2);
                }
                else
                {
                    graphics.FillRectangle(backBrush, rectangle2);
                }
                StringFormat format1 = new StringFormat();
                Brush brush5 = new SolidBrush(System.Drawing.Color.Black);
                if (index < this.labels.Count)
                {
                    switch (this.labelAlignment)
                    {
                        case System.Drawing.ContentAlignment.TopLeft:
                        {
                            format1.Alignment = StringAlignment.Near;
                            break;
                        }
                        case System.Drawing.ContentAlignment.TopCenter:
                        {
                            format1.Alignment = StringAlignment.Center;
                            break;
                        }
                        case System.Drawing.ContentAlignment.TopRight:
                        {
                            format1.Alignment = StringAlignment.Far;
                            break;
                        }
                    }
                    int num5 = num * this.itemHeight;
                    Brush brush6 = this.editLabels ? (((index == this.selectedIndex) && (this.selectedSide == 0)) ? backBrush : foreBrush) : brush5;
                    if (this.labels[index].StartsWith(">"))
                    {
                        RectangleF ef = new RectangleF(4f, (float) (num5 - 2), (float) (this.labelWidth - 8), (float) this.itemHeight);
                        graphics.DrawString(this.labels[index].Substring(1), font1, brush6, ef, format1);
                    }
                    else
                    {
                        RectangleF ef2 = new RectangleF(4f, (float) num5, (float) (this.labelWidth - 8), (float) this.itemHeight);
                        graphics.DrawString(this.labels[index], this.Font, brush6, ef2, format1);
                    }
                }
                if (index < this.items.Count)
                {
                    switch (this.itemAlignment)
                    {
                        case System.Drawing.ContentAlignment.TopLeft:
                        {
                            format1.Alignment = StringAlignment.Near;
                            break;
                        }
                        case System.Drawing.ContentAlignment.TopCenter:
                        {
                            format1.Alignment = StringAlignment.Center;
                            break;
                        }
                        case System.Drawing.ContentAlignment.TopRight:
                        {
                            format1.Alignment = StringAlignment.Far;
                            break;
                        }
                    }
                    format1.LineAlignment = StringAlignment.Center;
                    int num6 = num * this.itemHeight;
                    Brush brush7 = (index == this.selectedIndex) && (this.selectedSide == 1) ? backBrush : foreBrush;
                    string itemText = this.items[index] ?? "";
                    if (itemText.StartsWith(">"))
                    {
                        RectangleF ef3 = new RectangleF((float) ((this.labelWidth + this.halfThickness) + 4), (float) (num6 - 1), (float) (this.textWidth - 8), (float) this.itemHeight);
                        graphics.DrawString(itemText.Substring(1), font1, brush7, ef3, format1);
                    }
                    else
                    {
                        RectangleF ef4 = new RectangleF((float) ((this.labelWidth + this.halfThickness) + 4), (float) num6, (float) (this.textWidth - 8), (float) this.itemHeight);
                        graphics.DrawString(itemText, this.Font, brush7, ef4, format1);
                    }
                }
                font1.Dispose();
                penForeColour.Dispose();
                brush5.Dispose();
                foreBrush.Dispose();
                backBrush.Dispose();
            }
        }

        /// <summary>
        /// Derives all the layout fields from the font, the labels and the client size. It must run
        /// before any drawing or hit-testing that uses itemHeight or itemsToDraw.
        /// </summary>
        public void DoMeasure(Graphics g)
        {
            SizeF ef1 = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", this.Font);
            // The row height is the font height plus one line thickness, rounded. For example, a
            // height of 15.3 with thickness 1 gives (int)(16.8) = 16.
            this.itemHeight = (int) ((ef1.Height + this.lineThickness) + 0.5);
            this.maxLabelWidth = 0;
            foreach (string str in this.labels)
            {
                ef1 = g.MeasureString(str, this.Font);
                this.maxLabelWidth = Math.Max(this.maxLabelWidth, (int) ef1.Width);
            }
            // Adds 10 pixels of padding, then applies MinimumLabelWidth as a floor.
            this.maxLabelWidth += 10;
            if (this.maxLabelWidth < this.minimumLabelWidth)
            {
                this.maxLabelWidth = this.minimumLabelWidth;
            }
            this.halfThickness = this.lineThickness / 2;
            // The number of visible rows is limited both by how many whole rows fit and by the
            // item count. For example, a height of 100 with rows of 16 fits 6 rows, but only 3
            // items shows 3.
            this.itemsToDraw = Math.Min(this.items.Count, base.ClientRectangle.Height / this.itemHeight);
            this.gridLeft = this.editLabels ? this.halfThickness : (this.maxLabelWidth + this.halfThickness);
            this.gridTop = this.halfThickness;
            this.gridWidth = this.editLabels ? (base.ClientRectangle.Width - this.lineThickness) : ((base.ClientRectangle.Width - this.lineThickness) - this.maxLabelWidth);
            this.gridHeight = this.itemHeight * this.itemsToDraw;
            // In edit mode the label column takes at least half the grid, so both columns can be
            // clicked. Otherwise it is exactly as wide as the widest label.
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
        /// Keys are ignored while the list is empty. Left and Right switch columns in edit mode.
        /// Otherwise they raise ChangeSelection with a change of -1 or +1.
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
                            this.EditSelection(this, new SelectionEditEventArgs(this.selectedIndex, this.selectedSide, this.selectedItem));
                        }
                        e.Handled = true;
                        return;
                    }

                    case Keys.Left:
                    {
                        if (this.editLabels)
                        {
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
        /// When the previous click emulated Right, a Left is sent first to undo that change before
        /// raising the edit request.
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
            Point pt = base.PointToClient(System.Windows.Forms.Control.MousePosition);
            int num = this.lineThickness / 2;
            // Maps the mouse Y position to an entry by subtracting half the line thickness and
            // dividing by the row height. For example, Y=37, thickness 1 and rows of 16 give
            // startIndex + 2.
            int num2 = this.startIndex + ((pt.Y - num) / this.itemHeight);
            if ((num2 < 0) || (num2 >= this.items.Count))
            {
                num2 = -1;
            }
            return num2;
        }

        private void SelectionChanged()
        {
            if (this.selectedIndex == -1)
            {
                this.selectedItem = null;
            }
            else
            {
                // selectedItem follows the active column, so it holds label text when side 0 is
                // active.
                this.selectedItem = (this.selectedSide == 0) ? ((this.selectedIndex < this.labels.Count) ? this.labels[this.selectedIndex] : "") : this.items[this.selectedIndex];
            }
            base.Invalidate();
        }

        /// <summary>
        /// A click on a new row selects it and clears the selection in every chained menu. A click
        /// on the already selected row acts like the Right key.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            int num = this.selectedIndex;
            int num2 = this.ItemUnderMouse();
            if (num2 != num)
            {
                this.SelectedIndex = num2;
                base.Focus();
                this.mouseRightKeyEmulation = false;
                // The walk stops when it returns to this menu, so a circular chain does not loop
                // forever.
                for (SelectionMenu menu = this.previousSelectionMenu; (menu != null) && (menu != this); menu = menu.PreviousSelectionMenu)
                {
                    menu.SelectedIndex = -1;
                }
                for (SelectionMenu menu2 = this.nextSelectionMenu; menu2 != null; menu2 = menu2.NextSelectionMenu)
                {
                    if (menu2 == this)
                    {
                        break;
                    }
                    // Clearing through the property also resets SelectedItem and repaints the
                    // other menu.
                    menu2.SelectedIndex = -1;
                }
            }
            else
            {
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

        /// <summary>
        /// At the top of the list, focus moves to the last entry of the previous menu and the
        /// active column is carried over when both menus edit labels. With no previous menu, the
        /// cursor wraps to the end.
        /// </summary>
        private void CursorUp()
        {
            if (this.selectedIndex > 0)
            {
                this.selectedIndex--;
                // Scrolls by one row so the selection stays visible.
                if (this.selectedIndex < this.startIndex)
                {
                    this.startIndex--;
                }
            }
            else if (this.previousSelectionMenu != null)
            {
                // An empty previous menu is skipped, so the cursor stays where it is.
                if (this.previousSelectionMenu.items.Count > 0)
                {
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
                this.MoveToEnd();
            }
            this.SelectionChanged();
        }

        /// <summary>
        /// This is the mirror of CursorUp. At the bottom, the cursor moves to the start of the next
        /// menu or wraps to the start of this one.
        /// </summary>
        private void CursorDown()
        {
            if (this.selectedIndex < (this.items.Count - 1))
            {
                this.selectedIndex++;
                // Scrolls once the selection passes the last visible row. For example, with
                // startIndex 0 and 4 rows, reaching index 4 sets startIndex to 1.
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
                // Leaving edit mode forces the item column, because labels cannot be selected
                // then.
                this.editLabels = value;
                if (!this.editLabels)
                {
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
                // The list is stored by reference. Later changes made through the caller's list
                // show up only after the next repaint.
                this.items = value;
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
                if ((value < -1) || (value >= this.items.Count))
                {
                    throw new System.ArgumentOutOfRangeException("The selected index must be in the range -1 to one less than the number of items");
                }
                this.selectedIndex = value;
                // Scrolls when the selection lies outside the visible rows.
                if ((this.itemsToDraw > 0) && ((this.selectedIndex - this.startIndex) >= this.itemsToDraw))
                {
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
                    // Side 0 looks the value up in the labels, although the check above only
                    // tested items. Without a match the index becomes -1.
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
