using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Logging;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Helpers;
using NeocronSuite.Core.Settings;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Core.ViewModels
{
    /// <summary>
    /// View model that takes part in the suite: it hears of closing, logins and session checks,
    /// runs busy work off the UI thread and reaches the host and the session.
    /// </summary>
    public abstract class ManagedViewModel<T> : ViewModel<T>
    {
        private bool _isBusy;

        protected ManagedViewModel()
        {
            Statics.ApplicationClosing += (sender, e) => ApplicationIsClosing(e);
            if (Statics.SessionService != null)
            {
                Statics.SessionService.LoginHasChanged += (sender, e) => LoginHasChanged(e);
                Statics.SessionService.SessionVerified += (sender, e) => HasVerifiedSession(e);
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                Notify("IsBusy");
            }
        }

        public SessionService Session => Statics.SessionService;

        public NeocronSuiteSettings Settings => SettingsManager.Settings;

        public IHostCommunicationManager HostCommunicationManager => Statics.HostCommunicationManager;

        public Dispatcher Dispatcher => Statics.Dispatcher;

        protected abstract void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs);

        protected abstract void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs);

        protected abstract void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent);

        protected void SetIsBusy(bool isBusy)
        {
            IsBusy = isBusy;
        }

        /// <summary>
        /// <see cref="Statics.DoBusyAction"/> with this view model busy until it ends.
        /// </summary>
        public Task DoBusyAction(Action action, Action continueWith = null, string text = null, bool setHostBusyState = true)
        {
            IsBusy = true;
            return Statics.DoBusyAction(action, continueWith, text, setHostBusyState).ContinueWith(task => IsBusy = false);
        }

        public Task DoBusyAction(Action action, string busyMessage)
        {
            return DoBusyAction(action, null, busyMessage);
        }

        public void ExecuteInUiThread(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            Statics.ExecuteInUiThread(action, priority);
        }

        /// <summary>
        /// Shows the message in the host's status.
        /// </summary>
        public void PopupMessage(string message)
        {
            HostCommunicationManager?.SetStatus(message);
        }

        public static void Log(string message, LogLevel logLevel = LogLevel.Info)
        {
            Statics.HostCommunicationManager?.Log(message, logLevel);
        }

        public INeocronSuitePluginMessage RequestAction(INeocronSuitePluginMessage pluginMessage)
        {
            return Statics.HostCommunicationManager.RequestAction(pluginMessage);
        }

        /// <summary>
        /// Runs <paramref name="action"/> with the session when the backend confirms it is live;
        /// otherwise asks for a login.
        /// </summary>
        public void EnsureSession(Action<SessionService> action)
        {
            if (Session != null && Session.IsSessionValid())
            {
                action(Session);
                return;
            }
            PopupMessage("No valid session, please login first.");
        }
    }
}
