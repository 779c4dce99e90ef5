/*
 * Backs the login dialog with three modes: Neocron credentials, an Active Directory login or a
 * stored auth key, chosen by three flags. LoginCommand asks the shared session, through the main
 * view model's busy action, to log in with the selected mode. The result comes back through
 * Session.LoginHasChanged and is acted on only if this dialog started the attempt. On failure the
 * session's error text is shown. On success an auth key is saved into settings for the next
 * start-up and the dialog closes.
 */
namespace NeocronSuite.ViewModels
{
    using System.Runtime.CompilerServices;

    using uneX.Hurricane.Xaml;

    using NeocronSuite.Core;
    using NeocronSuite.Core.EventArgs;
    using NeocronSuite.Core.Helpers;

    public class LoginViewModel : ViewModel<LoginViewModel>
    {
        #region Fields

        private readonly NeocronSuiteMainViewModel _neocronSuiteMainViewModel;

        private bool _isNeocronLoginSelected;

        private bool _isNstAdLoginSelected;

        private bool _isAuthLoginSelected;

        private string _username;

        private string _password;

        private string _statusText;

        private bool _isBusy;

        private bool _isOpen;

        /// <summary>
        /// True only between a login command and the next LoginHasChanged event. Events from other
        /// logins, such as the auto-login that NeocronSuiteMainViewModel starts right after
        /// creating this object, are ignored.
        /// </summary>
        private bool _loginInitiated;

        #endregion

        #region Properties

        public UiCommand LoginCommand { get; set; }

        /// <summary>
        /// The dialog starts open and is closed only by a successful login handled below.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this._isOpen;
            }
            set
            {
                this._isOpen = value;
                Notify("IsOpen");
            }
        }

        public string Username
        {
            get
            {
                return this._username;
            }
            set
            {
                this._username = value;
                Notify("Username");
            }
        }

        public string Password
        {
            get
            {
                return this._password;
            }
            set
            {
                this._password = value;
                Notify("Password");
            }
        }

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

        public bool IsBusy
        {
            get
            {
                return this._isBusy;
            }
            set
            {
                this._isBusy = value;
                Notify("IsBusy");
            }
        }

        public bool IsNeocronLoginSelected
        {
            get
            {
                return this._isNeocronLoginSelected;
            }
            set
            {
                this._isNeocronLoginSelected = value;
                Notify("IsNeocronLoginSelected");
            }
        }

        public bool IsNstAdLoginSelected
        {
            get
            {
                return this._isNstAdLoginSelected;
            }
            set
            {
                this._isNstAdLoginSelected = value;
                Notify("IsNstAdLoginSelected");
            }
        }

        public bool IsAuthLoginSelected
        {
            get
            {
                return this._isAuthLoginSelected;
            }
            set
            {
                this._isAuthLoginSelected = value;
                Notify("IsAuthLoginSelected");
            }
        }

        #endregion

        #region Constructors

        public LoginViewModel(NeocronSuiteMainViewModel neocronSuiteMainViewModel)
        {
            _loginInitiated = false;

            // Active Directory is the default mode until the user picks another.
            this.IsNstAdLoginSelected = true;

            this._neocronSuiteMainViewModel = neocronSuiteMainViewModel;
            // Subscribed to the shared session, so this handler also receives login changes that
            // this dialog did not start; _loginInitiated filters them.
            this._neocronSuiteMainViewModel.Session.LoginHasChanged += this.Session_LoginHasChanged;

            this.IsOpen = true;

            this.LoginCommand = new UiCommand();
            this.LoginCommand.OnExecution += this.LoginCommand_OnExecution;

            this.StatusText = "Please provide your login information to proceed.";
        }

        #endregion

        #region Event Handling

        private void Session_LoginHasChanged(object sender, LoginHasChangedEventArgs e)
        {
            if (!_loginInitiated)
                return;
            // Cleared at once so one command handles exactly one result; after a failure the user
            // must run the command again.
            _loginInitiated = false;

            // On failure the dialog stays open and shows the session's error text.
            if (!e.Session.RequestSucceeded)
            {
                this.StatusText = e.Session.ExceptionMessage;
                return;
            }

            // In auth-key mode the Username field holds the key itself; otherwise a new key is
            // requested from the now logged-in session. Storing it lets the main view model log in
            // automatically on the next start.
            var authKey = this.IsAuthLoginSelected ? Username : _neocronSuiteMainViewModel.Session.RequestAuthKey();

            _neocronSuiteMainViewModel.Settings.AuthKey = authKey;
            SettingsManager.SaveSettings(_neocronSuiteMainViewModel.Settings);

            this.IsOpen = false;
        }

        private void LoginCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            this.StatusText = "Logging in...";
            // Set before the login call so the result event is recognised whenever the session
            // raises it.
            _loginInitiated = true;
            // The three checks are independent, so every mode whose flag is true is sent to the
            // session.
            if (this.IsNeocronLoginSelected)
            {
                this._neocronSuiteMainViewModel.DoBusyAction(() =>
                    {
                        // Username and Password are read when the busy action runs, not when the
                        // command was clicked.
                        this._neocronSuiteMainViewModel.Session.Login(this.Username, this.Password);
                    });
            }

            if (this.IsNstAdLoginSelected)
            {
                this._neocronSuiteMainViewModel.DoBusyAction(() =>
                    {
                        this._neocronSuiteMainViewModel.Session.LoginActiveDirectory(this.Username, this.Password);
                    });
            }

            if (this.IsAuthLoginSelected)
            {
                this._neocronSuiteMainViewModel.DoBusyAction(() =>
                    {
                        // Only the Username field is sent, since it carries the auth key in this
                        // mode.
                        this._neocronSuiteMainViewModel.Session.LoginAuthKey(this.Username);
                    });
            }
        }

        #endregion
    }
}
