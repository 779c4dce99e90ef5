// Stand-in for the maker's general library uneX.Hurricane (not to be had): message pumping on the current thread.
using System.Windows.Threading;

namespace uneX.Hurricane.Extensions
{
    public static class ThreadExtensions
    {
        /// <summary>
        /// Processes the current thread's pending dispatcher work down to background priority, then returns.
        /// </summary>
        public static void DoEvents()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f =>
            {
                ((DispatcherFrame)f).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
