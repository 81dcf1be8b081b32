/*
 * Starts the loader's main form, and sets AlwaysPrompt when the program is launched without
 * command-line arguments.
 */
using System;
using System.Windows.Forms;

namespace Garribex.MilliKLoader
{
    static class Program
    {
        public static bool AlwaysPrompt { get; set; }

        [MTAThreadAttribute]
        static void Main(string[] args)
        {
            AlwaysPrompt = (args.Length == 0);

            Application.Run(new MainForm());
        }
    }
}
