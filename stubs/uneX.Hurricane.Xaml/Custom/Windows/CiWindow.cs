// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): the base window of the suite's dialogs.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace uneX.Hurricane.Xaml.Custom.Windows
{
    /// <summary>
    /// A window that tells when the user closes it with its close button (or the system menu),
    /// as opposed to code calling <see cref="Window.Close"/>.
    /// </summary>
    public class CiWindow : Window
    {
        private const int WmSysCommand = 0x0112;
        private const int ScClose = 0xF060;

        public event MouseButtonEventHandler OnCloseButtonPressed;

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            (PresentationSource.FromVisual(this) as HwndSource)?.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (message == WmSysCommand && (wParam.ToInt64() & 0xFFF0) == ScClose)
            {
                OnCloseButtonPressed?.Invoke(this, new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left));
            }
            return IntPtr.Zero;
        }
    }
}
