/*
 * Drives the main window's status bar: text messages, a 0–100 progress bar and the background
 * colour. Every UI change is posted through Statics.ExecuteInUiThread at Background priority,
 * because callers and the timer can run off the UI thread. ShowMessage (with autoHide) and
 * UpdateProgress restart a shared 5-second timer. When the timer elapses, HideMessage sets the
 * text back to "Ready" and collapses the progress bar, unless the elapse is older than the latest
 * restart.
 */
namespace NeocronSuite.Services
{
    using System;
    using System.Diagnostics;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;

    using uneX.Hurricane.Attributes;
    using uneX.Hurricane.Xaml.Assets.Styles;

    using NeocronSuite.Contracts.Services;
    using NeocronSuite.Core;

    /// <summary>
    /// Registered as a single shared instance, so every caller of IStatusUpdateService works with
    /// the same timer and reset time.
    /// </summary>
    [DefaultImplementationOf(Type = typeof(IStatusUpdateService), InstanceType = InstanceType.SingletonInstance)]
    public class StatusUpdateService : IStatusUpdateService
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why HideMessage
        /// posts its UI work instead of touching controls directly.
        /// </summary>
        private readonly Timer _reseTimer = new Timer();

        private DateTime _lastReset;

        public StatusUpdateService()
        {
            _reseTimer.Interval = 5000;
            _reseTimer.Elapsed += this._reseTimer_Elapsed;
        }

        /// <summary>
        /// Example: restart at 10:00:05.000 while an elapse signalled at 10:00:04.990 is still
        /// queued; its SignalTime is earlier than _lastReset, so it is ignored and the next hide
        /// comes about 5 s later.
        /// </summary>
        private void _reseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // An elapse signalled before the last restart is stale and leaves the new status shown.
            if (e.SignalTime < this._lastReset) return;
            this.HideMessage();
        }

        public void HideMessage()
        {
            // Disabling matters because the timer repeats by default; without this it would keep
            // hiding the status every 5 s.
            this._reseTimer.Enabled = false;

            Statics.ExecuteInUiThread(() =>
                {
                    // Prefixed with the current process thread count, for example "[23] Ready".
                    BootStrapper.MainWindow.StatusText.Text = $"[{Process.GetCurrentProcess().Threads.Count}] Ready";
                    BootStrapper.MainWindow.StatusProgressBarStackPanel.Visibility = Visibility.Collapsed;
                },
                DispatcherPriority.Background);
        }

        public void UpdateProgress(int? progress)
        {
            Statics.ExecuteInUiThread(() =>
                {
                    BootStrapper.MainWindow.StatusProgressBar.Minimum = 0;
                    BootStrapper.MainWindow.StatusProgressBar.Maximum = 100;
                    // A null progress shows a full bar (100), so callers can show "busy/done"
                    // without a percentage.
                    BootStrapper.MainWindow.StatusProgressBar.Value = progress ?? 100;
                    BootStrapper.MainWindow.StatusProgressBarStackPanel.Visibility = Visibility.Visible;
                },
                DispatcherPriority.Background);
            this.ResetTimer();
        }

        public void ShowMessage(string message, bool autoHide = true)
        {
            // With autoHide false the timer is switched off, so the message stays until
            // HideMessage or a later auto-hiding call.
            this._reseTimer.Enabled = autoHide;
            Statics.ExecuteInUiThread(() => BootStrapper.MainWindow.StatusText.Text = $"[{Process.GetCurrentProcess().Threads.Count}] {message}",  DispatcherPriority.Background);

            if (autoHide)
                this.ResetTimer();
        }

        public void SetStatusColor(System.Drawing.Color color)
        {
            Statics.ExecuteInUiThread(() =>
                {
                    // Copies each channel, including alpha, from the System.Drawing colour into a
                    // WPF colour.
                    BootStrapper.MainWindow.StatusBar.Background = new SolidColorBrush(new Color
                                                                                          {
                                                                                              A = color.A, 
                                                                                              B = color.B, 
                                                                                              R = color.R, 
                                                                                              G = color.G
                                                                                          });
                }, 
                DispatcherPriority.Background);
        }

        public void ResetStatusColor()
        {
            Statics.ExecuteInUiThread(() => BootStrapper.MainWindow.StatusBar.Background = CiColors.ContainerBackground, DispatcherPriority.Background);
        }

        private void ResetTimer()
        {
            // The time is recorded before the restart so the elapsed handler can drop signals from
            // the previous interval. Stop followed by Start begins a full new 5 s interval.
            this._lastReset = DateTime.Now;
            this._reseTimer.Stop();
            this._reseTimer.Start();
        }
    }
}
