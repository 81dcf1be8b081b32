/*
 * Wraps a few native window and cursor calls from coredll.dll through platform invoke, and uses
 * SetWindowPos to raise a form above other windows without moving or resizing it.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;
using Garribex.MilliK;
using Garribex.MilliK.Instrument;
using Garribex.MilliK.Events;
using Garribex.MilliK.Update;
using Garribex.MilliKControls;

namespace Garribex.MilliK
{
    /// <summary>
    /// Fundamental core functions from milliK
    /// </summary>
    internal static class Core
    {
        [DllImport("coredll.dll")]
        static extern IntPtr GetFocus();

        [DllImport("coredll.dll")]
        static extern bool SetWindowPos(IntPtr hWnd, /* window to change */
                                   int hWndInsertAfter,  /* where to put it */
                                   int x,   /* new position     */
                                   int y,   /* new position     */
                                   int cx,  /* new size         */
                                   int cy,  /* new size         */
                                   int flags /* window stuff ..  */);

        [DllImport("coredll.dll")]
        public static extern bool SetCursorPos(int x, int y);

        [DllImport("coredll.dll")]
        public static extern bool GetCursorPos(ref POINT point);

        [DllImport("coredll.dll")]
        public static extern bool ClientToScreen(IntPtr hWnd, ref POINT point);

        public static void AlwaysOnTop(Form f)
        {
            // Passing -1 as the insert-after handle puts the window in the topmost band. The
            // NOSIZE and NOMOVE flags make the call ignore the position and size arguments, so
            // only z-order and visibility change.
            SetWindowPos(f.Handle, (int)-1, f.Left, f.Top, 0, 0,  /* ignores size arguments */
                0x0001 /* SWP_NOSIZE */ |
                0x0002 /* SWP_NOMOVE */ |
                0x0040 /* SWP_SHOWWINDOW */ 
                );
        }

        /// <summary>
        /// Sequential layout keeps X before Y in declaration order, so the struct matches the
        /// native point passed by reference to GetCursorPos and ClientToScreen.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
            public int X;
            public int Y;
        }
    }
}
