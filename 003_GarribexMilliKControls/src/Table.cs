using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;


namespace Garribex.MilliKControls
{
  /// <summary>
  /// A control that draws a grid of text cells with an optional header row.
  /// </summary>
  public class Table : System.Windows.Forms.Control
  {
    private System.ComponentModel.IContainer components;

    //**CONSTRUCTOR**//
    public Table()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // create the data array for the default rows and columns
      this.data = new string[this.rows, this.columns];
    }

    protected override void Dispose( bool disposing)
    {
      if (disposing == true && this.components != null)
        this.components.Dispose();

      base.Dispose (disposing);
    }


    //**PROPERTIES**//
    private int columns = 2;

    /// <summary>
    /// Get or set the number of columns in the table.
    /// </summary>
    public int Columns
    {
      get
      {
        return this.columns;
      }
      set
      {
        if( value < 1)
          throw new ArgumentOutOfRangeException("The number of columns cannot be less than one.");

        this.columns = value;

        // recreate the data array
        this.data = new string[this.rows, this.columns];

        // invalidate the control
        this.Invalidate();
      }
    }

    private int rows = 3;

    /// <summary>
    /// Get or set the number of rows in the table.
    /// </summary>
    public int Rows
    {
      get
      {
        return this.rows;
      }
      set
      {
        if( value < 1)
          throw new ArgumentOutOfRangeException("The number of rows cannot be less than one.");

        this.rows = value;

        // recreate the data array
        this.data = new string[this.rows, this.columns];

        // invalidate the control
        this.Invalidate();
      }
    }

    /// <summary>
    /// The total number of drawn rows includes the header row when it is shown. It is used both for
    /// the outer height and for the horizontal line count.
    /// </summary>
    protected int TotalRows
    {
      get
      {
        int result = this.rows;
        if( this.showHeader == true)
          result++;

        return result;
      }
    }

    private bool showHeader = true;

    /// <summary>
    /// Get or set a value controlling whether a header row is displayed at the top of the table.
    // default = true;
    /// </summary>
    public bool ShowHeader
    {
      get
      {
        return this.showHeader;
      }
      set
      {
        this.showHeader = value;
        this.Invalidate();
      }
    }

    private bool equalColumnWidths = true;

    // Get or set the value controlling the widths of the columns.
    // default = true;
    /// <summary>
    /// When set true, the column widths are equal. When set false, use the ColumnWidths array to set each column width.
    /// The ColumnWidths array must contain a number of items equal to the Columns property.
    /// </summary>
    public bool EqualColumnWidths
    {
      get
      {
        return this.equalColumnWidths;
      }
      set
      {
        this.equalColumnWidths = value;
        this.Invalidate();
      }
    }

    private int lineThickness = 1;

    /// <summary>
    /// Get or set the thickness in pixels of the grid lines.
    /// default = 1;
    /// </summary>
    public int LineThickness
    {
      get
      {
        return this.lineThickness;
      }
      set
      {
        if( value <= 0)
          throw new ArgumentOutOfRangeException("The line thickness must be greater than zero.");

        this.lineThickness = value;
        this.Invalidate();
      }
    }

    private bool showLines = true;

    /// <summary>
    /// Get or set the value controlling whether or not lines are displayed around the cells.
    /// default = true;
    /// </summary>
    public bool ShowLines
    {
      get
      {
        return this.showLines;
      }
      set
      {
        this.showLines = value;
        this.Invalidate();
      }
    }

    private int border = 5;

    /// <summary>
    /// Get or set the border of space in pixels placed around the inner edge of the control.
    /// default = 5;
    /// </summary>
    public int Border
    {
      get
      {
        return this.border;
      }
      set
      {
        if( value < 0)
          throw new ArgumentOutOfRangeException("The border size cannot be less than zero.");

        this.border = value;
        this.Invalidate();
      }
    }

    private List<string> headers = new List<string>();


    /// <summary>
    /// Get or set the array of strings for the headings of the columns.
    /// </summary>
    public List<string> Headers
    {
      get
      {
        return this.headers;
      }
      set
      {
        this.headers = value;
        // The repaint is skipped while headers are hidden, because they would not be visible
        // anyway.
        if( this.showHeader == true)
          this.Invalidate();
      }
    }

    private List<int> columnWidths = new List<int>();

    /// <summary>
    /// Get or set the array of column widths. This only applies when EqualColumnWidths is false.
    /// The ColumnWidths array must contain a number of items equal to the Columns property.
    /// </summary>
    public List<int> ColumnWidths
    {
      get
      {
        return this.columnWidths;
      }
      set
      {
        this.columnWidths = value;

        // update string array
        this.columnWidthStrings.Clear();
        // The width strings are kept in step with the numbers, because painting reads widths from
        // the string list, not from this one.
        foreach( int w in this.columnWidths )
          this.columnWidthStrings.Add( w.ToString() );

        // Custom widths only affect drawing when equal widths are turned off, so a repaint is
        // requested only in that case.
        if (this.equalColumnWidths == false)
          this.Invalidate();
      }
    }

    private List<string> columnWidthStrings = new List<string>();

    /// <summary>
    /// Get or set the array of column widths as strings. This only applies when EqualColumnWidths is false.
    /// The ColumnWidthStrings array must contain a number of items equal to the Columns property.
    /// </summary>
    public List<string> ColumnWidthStrings
    {
      get
      {
        return this.columnWidthStrings;
      }
      set
      {
        this.columnWidthStrings = value;

        // update numeric array
        this.columnWidths.Clear();
        foreach( string ws in this.columnWidthStrings)
          this.columnWidths.Add( Int32.Parse(ws) );

        if( this.equalColumnWidths == false)
          this.Invalidate();
      }
    }

    private int rowHeight;

    /// <summary>
    /// Get or set the strings in the 2 dimensional array of table data.
    /// default = "";
    /// </summary>
    public string this[int row, int column]
    {
      get
      {
        // Cells read as empty when no data array exists yet. Indices outside the current rows and
        // columns throw an exception from the array itself.
        if( this.data == null )
          return "";

        return this.data[row,column];
      }
      set
      {
        // Writes are silently ignored while no data array exists.
        if( this.data == null )
          return;

        // Setting a cell does not trigger a repaint. Call UpdateRowText or Invalidate afterwards
        // to make the change visible.
        this.data[row,column]=value;
      }
    }
    private string[,] data;


    protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
    {
      Graphics g = pe.Graphics;


      // calculate row height based on line thickness and the Fonts's height property with extra space for decenders
      SizeF textSizeF = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", this.Font);
      // Row height is the measured text height plus one line thickness, rounded to the nearest
      // pixel. For example, a text height of 15.3 with thickness 1 gives (int)(16.8) = 16.
      // UpdateRowText reuses this stored value, so it only holds once the control has painted at
      // least once.
      this.rowHeight = (int)(textSizeF.Height + this.lineThickness + 0.5);

      // get a pen based on the foreground color and line thickness
      Pen borderPen = new Pen( this.ForeColor, this.lineThickness);

      // set up the outside rectangle
      Rectangle outerRect = new Rectangle(this.border, this.border, this.Width-2*this.border, this.TotalRows*this.rowHeight);

      // draw the outside rectangle
      if( this.showLines == true)
      {
        g.DrawRectangle(borderPen, outerRect);

        // draw the rows
        for( int r = 0; r < TotalRows-1; r++ )
        {
          int rY = outerRect.Top + (r+1)*this.rowHeight;
          g.DrawLine( borderPen, outerRect.Left, rY, outerRect.Right, rY );
        }
      }

      int[] columns = new int[this.columns];
      int[] columnWidths = new int[this.columns];

      // The width strings are the source of truth when custom widths are used, so the numeric list
      // is rebuilt from them on every paint. A string that is not an integer makes Int32.Parse
      // throw during painting.
      if (this.columnWidthStrings.Count > 0 && this.equalColumnWidths == false)
      {
        this.columnWidths.Clear();
        foreach( string ws in this.columnWidthStrings )
          this.columnWidths.Add( Int32.Parse(ws) );
      }


      // Equal widths are also used as a fallback whenever the custom list does not have exactly
      // one entry per column. This keeps the copy loop below from indexing past the end of the
      // list. With a 300 pixel wide rectangle and 4 columns, each column is 75 pixels, and the
      // integer division drops any remainder.
      if( this.equalColumnWidths == true || this.columnWidths.Count != this.columns)
      {
        // calculate the column widths
        for( int c = 0; c < columnWidths.Length; c++)
          columnWidths[c] = outerRect.Width/this.columns;
      }
      else
      {
        // copy the column widths
        for( int c = 0; c < columnWidths.Length; c++)
          columnWidths[c] = this.columnWidths[c];
      }


      // set up the column start array
      columns[0] = 0;
      // Each column starts where the previous one ends. For example, widths 50, 80 and 70 give
      // starts of 0, 50 and 130, measured from the left edge of the outer rectangle.
      for( int c = 1; c < this.columns; c++)
        columns[c] = columns[c-1] + columnWidths[c-1];

      // draw the column lines
      if( this.showLines == true)
      {
        for( int c = 1; c < this.columns; c++)
        {
          int cX = outerRect.Left + columns[c];
          g.DrawLine( borderPen, cX, outerRect.Top, cX, outerRect.Bottom);
        }
      }


      // set up the string format for alignment and clipping
      StringFormat sf = new StringFormat();
      sf.Alignment = StringAlignment.Near;
      sf.LineAlignment = StringAlignment.Center;

      // get a margin inside the cell
      int margin = 2;

      // set up for a solid text brush
      SolidBrush textBrush = new SolidBrush( this.ForeColor );

      // draw the header
      if( this.showHeader == true && this.headers.Count == this.columns )
      {
        for( int c = 0; c < this.columns; c++)
        {
          // Text is inset by the margin on both sides, so a column narrower than 4 pixels gets a
          // negative text width.
          RectangleF cellRectF = new RectangleF(outerRect.Left+columns[c]+margin, outerRect.Top, columnWidths[c]-2*margin, this.rowHeight);
          g.DrawString(this.headers[c], this.Font, textBrush, cellRectF, sf);
        }
      }

      // draw the data
      if( this.data != null)
      {
        for( int r = 0; r < this.rows; r++)
        {
          for( int c = 0; c < this.columns; c++)
          {
            // When the header is shown, data row 0 is drawn in the second table row.
            int datarow = r;
            if( this.showHeader == true)
              datarow++;

            int textX = outerRect.Left + columns[c] + margin;
            int textY = outerRect.Top + datarow*this.rowHeight;
            RectangleF cellRectF = new RectangleF( textX, textY, columnWidths[c]-2*margin, this.rowHeight );

            g.DrawString(this.data[r,c], this.Font, textBrush, cellRectF, sf);
          }
        }
      }

      // call base
      base.OnPaint( pe );
    }


    #region Component Designer generated code
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion

    /// <summary>
    /// Call this to update one row of text
    /// </summary>
    /// <param name="rowIndex"></param>
    public void UpdateRowText( int rowIndex )
    {
      // Indices outside the current rows are ignored, and so is a call made before any data array
      // exists.
      if (rowIndex < 0 || rowIndex >= this.rows || this.data == null)
      {
        return;
      }

      // Make sure that we have a graphics context
      using( Graphics g = this.CreateGraphics() )
      {
        // set up the outside rectangle
        Rectangle outerRect = new Rectangle(this.border, this.border, this.Width-2*this.border, this.TotalRows*this.rowHeight);

        int[] colX = new int[this.columns];
        int[] colWidth = new int[this.columns];

        if (this.columnWidthStrings.Count > 0 && this.equalColumnWidths == false)
        {
          this.columnWidths.Clear();
          foreach( string ws in this.columnWidthStrings )
            this.columnWidths.Add( Int32.Parse(ws) );
        }

        if( this.equalColumnWidths == true || this.columnWidths.Count != this.columns)
        {
          // calculate the column widths
          for( int c = 0; c < colWidth.Length; c++)
            colWidth[c] = outerRect.Width/this.columns;
        }
        else
        {
          // copy the column widths
          for( int c = 0; c < colWidth.Length; c++)
            colWidth[c] = this.columnWidths[c];
        }

        // set up the column start array
        colX[0] = 0;
        for( int c = 1; c < this.columns; c++)
          colX[c] = colX[c-1] + colWidth[c-1];

        // set up the string format for alignment and clipping
        StringFormat sf = new StringFormat();
        sf.Alignment = StringAlignment.Near;
        sf.LineAlignment = StringAlignment.Center;

        // get a margin inside the cell
        int margin = 2;

        // set up for a solid text brush
        SolidBrush textBrush = new SolidBrush( this.ForeColor );
        SolidBrush eraseBrush = new SolidBrush(this.BackColor);

        {
          int r = rowIndex;
          {
            for( int c = 0; c < this.columns; c++)
            {
              int tableRow = r;
              if( this.showHeader == true)
                tableRow++;

              int textX = outerRect.Left + colX[c] + margin;
              int textY = outerRect.Top + tableRow*this.rowHeight;
              // The erase rectangle is inset by the line thickness top and bottom, so clearing the
              // old text leaves the horizontal grid lines above and below the row intact.
              Rectangle cellRect = new Rectangle( textX, textY + this.lineThickness, colWidth[c] - 2 * margin, this.rowHeight - 2 * this.lineThickness);

              RectangleF cellRectF = new RectangleF( textX, textY, colWidth[c]-2*margin, this.rowHeight );

              // Erasing before drawing is needed because DrawString paints only glyphs. Without
              // it, new text would be drawn over the old text.
              g.FillRectangle(eraseBrush, cellRect);
              g.DrawString(this.data[rowIndex,c], this.Font, textBrush, cellRectF, sf);
            }
          }
        }
      }
    }
  }
}
