/*
 * Immutable event data for a chosen command. CommandButton passes 0 and its Text, and CommandMenu
 * passes the selected index and item, which can be -1 and null.
 */
using System;

namespace Garribex.MilliKControls
{
    public class CommandEventArgs : EventArgs
    {       
        private int index;
        private string commandText;

        public CommandEventArgs(int index, string commandText)
        {
            this.index = index;
            this.commandText = commandText;
        }

        public int Index
        {
            get { return index; }
        }

        public string CommandText
        {
            get { return commandText; }
        }
    }
}
