/*
 * Carries one cell of a SelectionMenu row to its FormatItem handlers while the menu paints. The
 * cell is given by row index and side: 0 is the label column and 1 the item column. It also holds
 * the text and colour the menu would use. Handlers may overwrite Text and ForegroundColour, and
 * the menu reads both back before drawing.
 */
namespace Garribex.MilliKControls
{
    using System;
    using System.Drawing;

    public class FormatItemEventArgs : System.EventArgs
    {
        // Fields
        private System.Drawing.Color foregroundColour;
        private int index;
        private int side;
        private string text;

        // Methods
        public FormatItemEventArgs(int index, int side, string text, System.Drawing.Color ForegroundColour)
        {
            this.index = index;
            this.side = side;
            this.text = text;
            this.foregroundColour = ForegroundColour;
        }

        // Properties
        public int Index
        {
            get
            {
                return this.index;
            }
        }


        public int Side
        {
            get
            {
                return this.side;
            }
        }


        /// <summary>
        /// SelectionMenu compares this with the colour it passed in and builds a new brush only
        /// when a handler changed it.
        /// </summary>
        public System.Drawing.Color ForegroundColour
        {
            get
            {
                return this.foregroundColour;
            }
            set
            {
                this.foregroundColour = value;
            }
        }

        /// <summary>
        /// The menu draws whatever text is here after the handler returns, so a leading "&gt;" set
        /// by a handler still switches that cell to the Symbol font.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
    }


}
