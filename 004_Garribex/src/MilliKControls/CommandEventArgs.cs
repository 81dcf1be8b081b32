/*
 * Event data that pairs an integer index with a command text string, both set once by the
 * constructor and then exposed read-only.
 */
using System;

namespace Garribex.MilliKControls {
    public class CommandEventArgs : EventArgs {
        private int index;
        private String commandText;

        public CommandEventArgs(int index, String commandText) {
            this.index = index;
            this.commandText = commandText;
        }

        public int Index {
            get { return index; }
        }

        public String CommandText {
            get { return commandText; }
        }
    }
}
