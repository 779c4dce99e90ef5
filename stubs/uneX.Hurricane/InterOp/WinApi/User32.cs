// Stand-in for the maker's general library uneX.Hurricane (not to be had): user32.dll imports.
using System;
using System.Runtime.InteropServices;

namespace uneX.Hurricane.InterOp.WinApi
{
    public static class User32
    {
        /// <summary>
        /// Sends a window message and waits until the target window has handled it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
