/*
 * Shows a toast-style message window anchored to the bottom-right corner of its Owner, with a
 * margin of 20. ShowMessage sets the text and starts a 50 ms fade timer in fade-in mode. Each tick
 * moves opacity by 0.1 on the UI thread until it reaches 1, or 0 when fading out, and then
 * restarts a two-second hide timer; when that timer elapses, HideMessage turns the fade around.
 * UpdateProgress shows or collapses the progress bar and also restarts the hide timer. The timers
 * fire on pool threads, so window access goes through Statics.ExecuteInUiThread or the Dispatcher.
 */
using System;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NeocronSuite.Contracts;
using NeocronSuite.Core;
using uneX.Hurricane.Extensions;

// ReSharper disable once CheckNamespace
namespace NeocronSuite.Views
{
    public partial class StatusView : Window
    {
        /// <summary>
        /// Two-second countdown started by ResetTimer; when it elapses, the toast fades out.
        /// </summary>
        private readonly System.Timers.Timer _hideTimer = new System.Timers.Timer();
        /// <summary>
        /// Drives the fade; each 50 ms tick shifts opacity by 0.1 in the current direction.
        /// </summary>
        private readonly System.Timers.Timer _fadeTimer = new System.Timers.Timer();
        private System.Media.SoundPlayer _player;
        private bool _isShowned;
        public StatusView()
        {
            InitializeComponent();

            // Stays collapsed until UpdateProgress is given a value.
            this.ProgressBarStackpanel.Visibility = Visibility.Collapsed;

            this._hideTimer.Interval = 2000d;
            this._hideTimer.Elapsed += _hideTimer_Elapsed;

            this._fadeTimer.Interval = 50d;
            this._fadeTimer.Elapsed += _fadeTimer_Elapsed;
        }

        private bool _isFadeIn;
        private void _fadeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Relocate();
            Statics.ExecuteInUiThread(() =>
            {
                var opacity = Opacity;
                // Show runs on every tick, so the window is visible from the first tick of a
                // fade-in.
                Show();
                // A fade-out stops once opacity is at or below 0, and a fade-in once it is at or
                // above 1. Both clamp the value and restart the hide countdown.
                if (opacity <= 0 && !_isFadeIn)
                {
                    ResetTimer();
                    SetOpacity(0);
                    _fadeTimer.Enabled = false;
                    return;
                }

                if (opacity >= 1 && _isFadeIn)
                {
                    ResetTimer();
                    SetOpacity(1);
                    _fadeTimer.Enabled = false;
                    return;
                }

                if (_isFadeIn)
                {
                    // Starting from 0, about ten ticks (roughly half a second) bring opacity up to
                    // 1, where the check above clamps it.
                    opacity += 0.1;
                }
                else
                {
                    opacity -= 0.1;
                }

                SetOpacity(opacity);
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        private void SetOpacity(double opacity)
        {
            Statics.ExecuteInUiThread(() => { Opacity = opacity; }, System.Windows.Threading.DispatcherPriority.Background);
        }

        private void _hideTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so it fires only once per ResetTimer. Elapsed runs on a pool thread,
            // hence the Dispatcher call.
            this._hideTimer.Stop();
            this.Dispatcher.Invoke(HideMessage);
        }

        public void ShowMessage(string message, bool autoHide = true)
        {
            Relocate();
            Message.Text = message;
            _isFadeIn = true;
            // Starting the fade timer is all it takes to show the message; the hide countdown only
            // begins once the fade-in finishes.
            _fadeTimer.Enabled = true;
        }

        private void Owner_MouseMove(object sender, MouseEventArgs e)
        {
            Relocate();
        }

        private void Relocate()
        {
            Statics.ExecuteInUiThread(() =>
            {
                // When the owner is maximized or minimized, only its size is used, so the toast is
                // placed from the screen origin. Otherwise the owner's position is added: Left
                // 100, ActualWidth 800 and Width 300 give 100 + 800 - 300 - 20 = 580.
                if (Owner.WindowState != WindowState.Normal)
                {
                    Left = Owner.ActualWidth - this.Width - 20;
                    Top = Owner.ActualHeight - this.Height - 20;
                }
                else
                {
                    Left = Owner.Left + Owner.ActualWidth - this.Width - 20;
                    Top = Owner.Top + Owner.ActualHeight - this.Height - 20;
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        private void Owner_StateChanged(object sender, EventArgs e)
        {
            Relocate();
        }

        private void Owner_LocationChanged(object sender, EventArgs e)
        {
            Relocate();
        }

        private void ResetTimer()
        {
            this._hideTimer.Stop();
            // Stop followed by Start restarts the full two seconds, so each call postpones the
            // fade-out.
            this._hideTimer.Start();
        }

        private void PlayBeep()
        {

        }

        public void UpdateProgress(int? progress = null)
        {
            // A null value collapses the bar, and a value such as 40 shows it at 40. This touches
            // elements directly, so it must run on the UI thread.
            this.ProgressBarStackpanel.Visibility = progress == null ? Visibility.Collapsed : Visibility.Visible;
            if (progress != null)
            {
                this.ProgressBar.Value = (double)progress;
            }
            ResetTimer();
        }

        public void HideMessage()
        {
            // Reverses the fade direction; the next ticks lower opacity until it reaches 0.
            _isFadeIn = false;
            _fadeTimer.Enabled = true;
        }
    }
}
