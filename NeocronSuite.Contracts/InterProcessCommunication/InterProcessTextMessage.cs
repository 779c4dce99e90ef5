using System.Runtime.InteropServices;

namespace NeocronSuite.Contracts.InterProcessCommunication
{
    /// <summary>
    /// Text that a second instance hands to the running one through WM_COPYDATA (a file to open).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct InterProcessTextMessage
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string Text;
    }
}
