/*
 * Acts as the main shell window. It takes file paths both from drag-and-drop and from other
 * processes through WM_COPYDATA messages, and hands both to Core.Statics.OpenFiles. It also draws
 * its own window chrome: dragging, minimize, a maximize toggle and close. From a menu it opens the
 * login dialog on the main view model's LoginViewModel. The message hook can only be attached once
 * the native window exists, and closing ends any helper proxy processes and then the suite's own
 * process.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using NeocronSuite.Contracts.InterProcessCommunication;
using NeocronSuite.ViewModels;
using uneX.Hurricane.Baseclasses;
using uneX.Hurricane.CoreExtensions;
using uneX.Hurricane.InterOp.WinApi.Structs;


// ReSharper disable once CheckNamespace
namespace NeocronSuite.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Native window source, obtained in OnSourceInitialized; it carries the message hook and
        /// supplies the handle that Test logs.
        /// </summary>
        private HwndSource _source;
        private const string LayoutFile = "SuiteLayout.config";
        /// <summary>
        /// Win32 WM_COPYDATA message id, the message another process sends to pass a block of data
        /// to this window.
        /// </summary>
        internal const uint WmCopyData = 0x004A;

        public MainWindow()
        {
            InitializeComponent();
            // Without AllowDrop the DragEnter and Drop handlers receive no file drops.
            this.AllowDrop = true;
            BootStrapper.Initialize(this.Dispatcher, this);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The HwndSource only exists once the native window has been created, so the hook is
            // added here and not in the constructor.
            this._source = PresentationSource.FromVisual(this) as HwndSource;
            if (_source != null) _source.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int messageId, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch ((uint)messageId)
            {
                // lParam points to a COPYDATASTRUCT, and its lpData is read as an
                // InterProcessTextMessage; that single Text value is opened as if one file had
                // been dropped.
                case WmCopyData:
                    var copyData = (COPYDATASTRUCT)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                    var data = (InterProcessTextMessage)System.Runtime.InteropServices.Marshal.PtrToStructure(copyData.lpData, typeof(InterProcessTextMessage));
                    NeocronSuite.Core.Statics.OpenFiles(new []{ data.Text});
                    break;
            }
            // handled stays false and zero is returned, so every message, WM_COPYDATA included,
            // still goes on to WPF's normal processing.
            return IntPtr.Zero;
        }

        public void Test()
        {
            NeocronSuite.Core.Statics.HostCommunicationManager.Log("HWND: " + this._source.Handle, Contracts.Logging.LogLevel.Debug);
        }

        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            // Helper processes are ended first; then the suite's own process is terminated
            // outright, which ends it even if other threads are still running.
            KillProxy();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void KillProxy()
        {
            // Both sides are lowercased, so any process whose name contains Ncs32BitProxy in any
            // casing matches.
            var processes = System.Diagnostics.Process.GetProcesses().Where(process => process.ProcessName.ToLower().Contains("Ncs32BitProxy".ToLower()));
            foreach (var process in processes)
            {
                process.Kill();
            }
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // The same CancelEventArgs is passed on, so the closing logic in Core.Statics can set
            // Cancel on it.
            Core.Statics.AppIsClosing(sender, e);
        }

        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {

        }

        private void MainWindow_OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            LoginWindow wnd = new LoginWindow();
            wnd.Owner = this;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The cast throws unless DataContext is a NeocronSuiteMainViewModel. Assigning the
            // LoginViewModel after construction is what makes LoginWindow subscribe to its IsOpen
            // changes.
            wnd.DataContext = ((NeocronSuiteMainViewModel)DataContext).LoginViewModel;
            // Modal, so this returns only once the login dialog has closed.
            wnd.ShowDialog();
        }

        private void MainWindow_OnDrop(object sender, DragEventArgs e)
        {
            // DragEnter offers Copy for any data, but only file lists are acted on here.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                Core.Statics.OpenFiles((string[])e.Data.GetData(DataFormats.FileDrop));
            }
        }

        private void MainWindow_OnDragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Copy;
        }

        private void UIElement_OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // DragMove needs the left button held down; any exception it raises is swallowed.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                    UpdateLayout();
                }
            }
            catch (Exception) { }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonBase_OnClick_Maximize(object sender, RoutedEventArgs e)
        {
            // Maximized goes to Normal, while Normal or Minimized goes to Maximized; a title-bar
            // double-click does the same.
            this.WindowState = this.WindowState != WindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
        }

        private void ButtonBase_OnClick_Minimize(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void MenuItem_OnClickExit(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = this.WindowState != WindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
        }
    }
}
