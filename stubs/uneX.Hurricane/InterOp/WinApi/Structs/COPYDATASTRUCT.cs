// Stand-in for the maker's general library uneX.Hurricane (not to be had): the WM_COPYDATA payload.
using System;
using System.Runtime.InteropServices;

namespace uneX.Hurricane.InterOp.WinApi.Structs
{
    /// <summary>
    /// Win32 COPYDATASTRUCT: a value, and the size and address of the data sent with WM_COPYDATA.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
}
