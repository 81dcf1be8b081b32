/*
 * Carries the file name of a save about to start, plus a Cancel flag that handlers can set to true
 * for the raiser to read back.
 */
using System;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Events
{
    public class StartSaveEventArgs : EventArgs
    {
        private string fileName = "";
        private bool cancel;

        public string FileName
        {
            get { return fileName; }
        }

        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

        public StartSaveEventArgs(string fileName)
        {
            this.fileName = fileName;
        }
    }

}
