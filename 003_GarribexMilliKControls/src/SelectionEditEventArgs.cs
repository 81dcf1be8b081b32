using System;

namespace Garribex.MilliKControls
{
    /// <summary>
    /// Class defines a special event arg that can allow a control to finish the end piece of teh 
    /// selection after initalizing itself
    /// </summary>
    public class SelectionEditEventArgs : EventArgs
    {
        /// <summary>
        /// Variable holds teh index of focus when this event is triggered
        /// </summary>
        private int index;
        /// <summary>
        /// Variable hold which side of the edit when the edit is triggered.  1 for the left and 0 for the right.
        /// </summary>
        private int side;
        /// <summary>
        /// Variable holds teh selection text that will replace the selection untill the selection is accepted and text
        /// is rebuilt
        /// </summary>
        private string selectionText;
        /// <summary>
        /// Function sets up the eventargs for this event
        /// </summary>
        /// <param name="index">Index that the selection has focus</param>
        /// <param name="side">Side of the selection which has focus 1 for the left and 0 for the right</param>
        /// <param name="selectionText">Teh value which will replace teh selection value</param>
        public SelectionEditEventArgs(int index, int side, string selectionText)
        {
            // The index and side are kept exactly as passed; no range check is made, so a reader
            // must accept whatever the raiser supplies.
            this.index = index;
            this.side = side;
            // The text is held by reference and may be null; nothing here substitutes an empty
            // string.
            this.selectionText = selectionText;
        }

        /// <summary>
        /// Getter for the index
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Getter for the side
        /// </summary>
        public int Side
        {
            // Only the values 1 and 0 are described for side, but any integer can arrive here.
            get { return side; }
        }

        /// <summary>
        /// Getter for the selection text
        /// </summary>
        public string SelectionText
        {
            get { return selectionText; }
        }

    }
}
