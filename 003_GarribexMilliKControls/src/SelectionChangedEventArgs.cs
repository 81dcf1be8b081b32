/*
 * Immutable event data carrying the index and text of a selection, both fixed when it is
 * constructed.
 */
using System;

namespace Garribex.MilliKControls
{
    public class SelectionChangedEventArgs : EventArgs
    {
        private int index;
        private string text;
    
        public SelectionChangedEventArgs(int index, string text)
        {
            this.index = index;
            this.text = text;
        }

        public int Index
        {
            get { return index; }
        }

        public string Text
        {
            get { return text; }
        }
    }
}
