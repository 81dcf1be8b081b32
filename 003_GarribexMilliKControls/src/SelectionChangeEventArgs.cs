/*
 * Reports a SelectionMenu request to step the value of the selected entry. The menu raises it from
 * the Left and Right keys only when labels are not editable, with Change set to -1 for Left and +1
 * for Right. Index and SelectionText are the menu's selection at that moment.
 */
namespace Garribex.MilliKControls
{
    using System;

    public class SelectionChangeEventArgs : System.EventArgs
    {
        // Fields
        private int change;
        private int index;
        private string selectionText;

        // Methods
        public SelectionChangeEventArgs(int index, string selectionText, int change)
        {
            this.index = index;
            this.selectionText = selectionText;
            this.change = change;
        }

        // Properties
        public int Change
        {
            get
            {
                return this.change;
            }
        }


        public int Index
        {
            get
            {
                return this.index;
            }
        }


        public string SelectionText
        {
            get
            {
                return this.selectionText;
            }
        }
    }
}
