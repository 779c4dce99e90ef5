/*
 * Root view model of the main window. The constructor sets the title from the assembly version,
 * creates the login, ribbon and dock-manager view models and the open and profile commands. If
 * settings hold an auth key, it tries to log in with it. Login changes update the title and status
 * text. When the application closes, plugins are stopped and settings saved. Session, Settings and
 * DoBusyAction are used here but declared outside this class.
 */
namespace NeocronSuite.ViewModels
{
    using System;
    using System.Linq;

    using uneX.Hurricane.Xaml;

    using NeocronSuite.Core;
    using NeocronSuite.Core.EventArgs;
    using NeocronSuite.Core.Helpers;
    using NeocronSuite.Core.ViewModels;
    using NeocronSuite.Core.ViewModels.DockManager;
    using NeocronSuite.Views;
    using uneX.Hurricane.Extensions;

    public class NeocronSuiteMainViewModel : ManagedViewModel<NeocronSuiteMainViewModel>
    {
        #region Fields

        private string _userName;

        private string _password;

        private string _statusText;

        private NeocronSuite.Core.ViewModels.Ribbon.RibbonMainViewModel _ribbonViewModel;

        private DockManagerMainViewModel _dockManagerMainViewModel;

        private string _title;

        private int _progressBarMax;
        private bool _showProgressBar;
        private int _progressBarValue;

        #endregion

        #region Properties

        public LoginViewModel LoginViewModel { get; set; }

        public string StatusText
        {
            get
            {
                return this._statusText;
            }
            set
            {
                this._statusText = value;
                Notify("StatusText");
            }
        }

        public bool ShowProgressBar
        {
            get
            {
                return _showProgressBar;
            }
            set
            {
                this._showProgressBar = value;
                Notify("ShowProgressBar");
            }
        }

        public int ProgressBarMax
        {
            get
            {
                return this._progressBarMax;
            }
            set
            {
                this._progressBarMax = value;
                Notify("ProgressBarMax");
            }
        }

        public int ProgressBarValue
        {
            get
            {
                return this._progressBarValue;
            }
            set
            {
                this._progressBarValue = value;
                Notify("ProgressBarValue");
            }
        }

        public NeocronSuite.Core.ViewModels.Ribbon.RibbonMainViewModel RibbonViewModel
        {
            get
            {
                return this._ribbonViewModel;
            }
            set
            {
                this._ribbonViewModel = value;
                Notify("RibbonViewModel");
            }
        }

        public DockManagerMainViewModel DockManagerMainViewModel
        {
            get
            {
                return this._dockManagerMainViewModel;
            }
            set
            {
                this._dockManagerMainViewModel = value;
                Notify("DockManagerMainViewModel");
            }
        }

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
                Notify("Title");
            }
        }

        #endregion

        #region Commands

        public uneX.Hurricane.Xaml.UiCommand LoginCommand { get; set; }

        public uneX.Hurricane.Xaml.UiCommand OpenCommand { get; set; }

        public uneX.Hurricane.Xaml.UiCommand ShowProfileDialogCommand { get; set; }

        #endregion

        #region Constructing

        public NeocronSuiteMainViewModel()
        {
            this.Title = this.GetAppTitleInfo();

            // initialize all viewmodels and other things

            this.LoginViewModel = new LoginViewModel(this);

            this.RibbonViewModel = new NeocronSuite.Core.ViewModels.Ribbon.RibbonMainViewModel();

            this.DockManagerMainViewModel = new DockManagerMainViewModel();

            this.ShowProfileDialogCommand = new UiCommand();
            this.ShowProfileDialogCommand.OnExecution += this.ShowProfileDialogCommand_OnExecution;

            this.OpenCommand = new UiCommand();
            this.OpenCommand.OnExecution += this.OpenCommand_OnExecution;

            // LoginViewModel was created above and has already subscribed to the session. Its
            // _loginInitiated flag is false, so it ignores the result of this auto-login. A blank
            // or whitespace-only key skips auto-login entirely.
            if (!string.IsNullOrWhiteSpace(this.Settings.AuthKey))
            {
                this.DoBusyAction(() =>
                    {
                        // try to use stored authkey
                        this.Session.LoginAuthKey(this.Settings.AuthKey);
                        // On failure only the warning is set; the login dialog, open since
                        // LoginViewModel's constructor, is left for the user.
                        if (!this.Session.IsLoggedIn)
                        {
                            // need to manually log in now
                            this.StatusText = "WARNING: Auto-Login failed, please login manually.";
                        }
                    });
            }
        }

        #endregion

        #region Event Handling

        private void ShowProfileDialogCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            BootStrapper.ShowProfileDialog();
        }

        private void OpenCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // Multiple files of any type can be chosen; the chosen folder is not kept as the next
            // starting folder.
            var ofd = new Microsoft.Win32.OpenFileDialog
            { 
                Multiselect = true, 
                CheckFileExists = true, 
                Filter = "Some File (*.*)|*.*", 
                FilterIndex = 1, 
                RestoreDirectory = true 
            };

            // The dialog result is ignored; a cancel shows up as an empty FileNames list and
            // returns below.
            ofd.ShowDialog();

            if (ofd.FileNames == null || !ofd.FileNames.Any())
                return;

            // All chosen paths are passed together to Statics.OpenFiles.
            Statics.OpenFiles(ofd.FileNames);
        }

        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
            // Plugins are stopped before settings are saved, so settings changed while stopping
            // are included in the save.
            BootStrapper.PluginService.StopPlugins();
            SettingsManager.SaveSettings();
        }

        #endregion

        public void ExecuteBusyAction(Action action)
        {
            // Passes null as the second argument of DoBusyAction.
            this.DoBusyAction(action, null);
        }

        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
            if (!loginHasChangedEventArgs.Session.RequestSucceeded)
            {
                this.StatusText = loginHasChangedEventArgs.Session.ExceptionMessage;
                return;
            }

            this.Title = this.GetAppTitleInfo() + " [" + loginHasChangedEventArgs.Session.Name + "]";
            this.StatusText = "Logged in as: " + loginHasChangedEventArgs.Session.Name;
        }

        private string GetAppTitleInfo()
        {
            // Uses the full four-part assembly version, so the title changes with each build
            // number.
            return $"Neocron Suite v{this.GetType().Assembly.GetName().Version}";
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
            // nothing to do on verified session
        }
        
        public void AddPlugin(NeocronSuite.Contracts.INeocronSuitePlugin plugin)
        {
            
        }
    }
}
