using System.ComponentModel;

namespace NeocronSuite.Core.EventArgs
{
    /// <summary>
    /// The main window is closing; setting <see cref="CancelEventArgs.Cancel"/> keeps it open.
    /// </summary>
    public class AppClosingEventArgs : CancelEventArgs
    {
    }
}
