using System;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Services;
using NeocronSuite.Core.SessionManagement;

namespace NeocronSuite.Core
{
    /// <summary>
    /// Holds the suite's backend session: logs in through the backend and tells everyone about each attempt.
    /// </summary>
    public class SessionService
    {
        /// <summary>
        /// Outcome of the last login attempt; a failed attempt replaces the previous session.
        /// </summary>
        public SessionDetails CurrentSession { get; private set; }

        public bool IsLoggedIn => CurrentSession != null && CurrentSession.IsLoggedIn;

        /// <summary>
        /// Raised after every login attempt, successful or not.
        /// </summary>
        public event EventHandler<LoginHasChangedEventArgs> LoginHasChanged;

        /// <summary>
        /// Raised by every <see cref="IsSessionValid"/> with its outcome.
        /// </summary>
        public event EventHandler<SessionVerifiationEventArgs> SessionVerified;

        public void Login(string account, string password)
        {
            SetSession(() => NeocronBackend.SessionManagement.Login(account, password));
        }

        public void LoginActiveDirectory(string account, string password)
        {
            SetSession(() => NeocronBackend.SessionManagement.LoginActiveDirectory(account, password));
        }

        public void LoginAuthKey(string authKey)
        {
            SetSession(() => NeocronBackend.SessionManagement.LoginAuthKey(authKey));
        }

        /// <summary>
        /// A new key that logs the current account in later (kept in the settings for the next start).
        /// </summary>
        public string RequestAuthKey()
        {
            return NeocronBackend.SessionManagement.RequestAuthKey(CurrentSession.Token);
        }

        /// <summary>
        /// Asks the backend whether the current session is still live.
        /// </summary>
        public bool IsSessionValid()
        {
            var isValid = IsLoggedIn && NeocronBackend.SessionManagement.IsSessionValid(CurrentSession.Token);
            SessionVerified?.Invoke(this, new SessionVerifiationEventArgs(CurrentSession, isValid));
            return isValid;
        }

        private void SetSession(Func<SessionDetails> login)
        {
            SessionDetails session;
            try
            {
                session = login();
            }
            catch (Exception e)
            {
                session = new SessionDetails { ExceptionMessage = e.Message };
            }
            CurrentSession = session;
            LoginHasChanged?.Invoke(this, new LoginHasChangedEventArgs(session));
        }
    }
}
