using System;

namespace NeocronSuite.Core.SessionManagement
{
    /// <summary>
    /// Login and sessions of the game backend.
    /// </summary>
    public interface ISessionManagement
    {
        SessionDetails Login(string account, string password);

        /// <summary>
        /// Login with the account and password of the directory (domain) account linked to a game account.
        /// </summary>
        SessionDetails LoginActiveDirectory(string account, string password);

        /// <summary>
        /// Login with a key handed out earlier by <see cref="RequestAuthKey"/>.
        /// </summary>
        SessionDetails LoginAuthKey(string authKey);

        /// <summary>
        /// Hands out a new key that logs the session's account in later.
        /// </summary>
        string RequestAuthKey(Guid token);

        bool IsSessionValid(Guid token);
    }
}
