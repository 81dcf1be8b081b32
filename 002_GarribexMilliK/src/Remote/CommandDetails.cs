/*
 * An immutable record of one command for a probe: the probe index, the command string and optional
 * parameters. ToString renders it on one line, leaving out the parameter part when there are no
 * parameters.
 */
using System;

namespace Garribex.MilliK.Remote
{
    public class CommandDetails
    {
        #region Constructor

        /// <summary>
        /// Leaves Parameters null.
        /// </summary>
        public CommandDetails(int probeIndex, string command) : this(probeIndex, command, null)
        {
        }

        public CommandDetails(int probeIndex, string command, string parameters)
        {
            ProbeIndex = probeIndex;
            Command = command;
            Parameters = parameters;
        }

        #endregion
        #region properties

        /// <summary>
        /// Native probe index
        /// </summary>
        public int ProbeIndex { get; private set; }

        /// <summary>
        /// Command string, e.g. ":DISPLAY:MODE"
        /// </summary>
        public string Command { get; private set; }

        /// <summary>
        /// parameters for command, e.g. "TEMPERATURE"
        /// </summary>
        public string Parameters { get; private set; }

        #endregion

        /// <summary>
        /// For (2, ":DISPLAY:MODE", "TEMPERATURE") this gives "2, :DISPLAY:MODE: TEMPERATURE". With
        /// null or empty parameters it gives "2, :DISPLAY:MODE".
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Parameters))
            {
                return String.Format("{0}, {1}", ProbeIndex, Command);
            }
            else
            {
                return String.Format("{0}, {1}: {2}", ProbeIndex, Command, Parameters);
            }
        }
    }
}
