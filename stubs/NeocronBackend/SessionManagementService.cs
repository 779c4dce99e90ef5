// Stand-in for the game's backend services (not to be had): login, sessions and account data.
using System;
using System.Linq;
using NeocronSuite.Core.SessionManagement;
using uneX.Hurricane.Attributes;

namespace NeocronBackend
{
    /// <summary>
    /// Checks credentials against the data file and opens sessions; hands out the account data of a session.
    /// </summary>
    [DefaultImplementationOf(Type = typeof(ISessionManagement), InstanceType = InstanceType.SingletonInstance)]
    [DefaultImplementationOf(Type = typeof(IMembershipManagement), InstanceType = InstanceType.SingletonInstance)]
    public class SessionManagementService : ISessionManagement, IMembershipManagement
    {
        public SessionDetails Login(string account, string password)
        {
            return Open(CredentialKind.Account, account, password, "Unknown account or wrong password.");
        }

        public SessionDetails LoginActiveDirectory(string account, string password)
        {
            return Open(CredentialKind.Directory, account, password, "Unknown directory account or wrong password.");
        }

        public SessionDetails LoginAuthKey(string authKey)
        {
            return Open(CredentialKind.AuthKey, null, authKey, "The login key is not valid.");
        }

        /// <summary>
        /// A new random key that replaces the account's previous one.
        /// </summary>
        public string RequestAuthKey(Guid token)
        {
            var account = BackendStore.SessionAccount(token) ?? throw new UnauthorizedAccessException("The session is not valid, please log in.");
            var key = Guid.NewGuid().ToString("N");
            return BackendStore.Use(data =>
            {
                account.Credentials.RemoveAll(c => c.Kind == CredentialKind.AuthKey);
                account.Credentials.Add(Credential.Create(CredentialKind.AuthKey, null, key));
                BackendStore.Save();
                return key;
            });
        }

        public bool IsSessionValid(Guid token)
        {
            return BackendStore.SessionAccount(token) != null;
        }

        public AccountListResult GetAccount(Guid token, string accountName)
        {
            return BackendStore.Call<AccountListResult>(token, (data, own) =>
            {
                var account = accountName == "master"
                    ? own
                    : data.Accounts.FirstOrDefault(a => string.Equals(a.Data.Account.Name, accountName, StringComparison.OrdinalIgnoreCase))
                      ?? throw new InvalidOperationException($"Unknown account '{accountName}'.");
                return new AccountListResult { Accounts = { BackendStore.Copy(account.Data) } };
            });
        }

        private static SessionDetails Open(CredentialKind kind, string login, string secret, string refusal)
        {
            return BackendStore.Use(data =>
            {
                var account = data.Accounts.FirstOrDefault(a => a.Credentials.Any(c => c.Kind == kind
                    && (login == null || string.Equals(c.Login, login, StringComparison.OrdinalIgnoreCase))
                    && c.Matches(secret)));
                if (account == null)
                    return new SessionDetails { ExceptionMessage = refusal };
                return new SessionDetails
                {
                    Token = BackendStore.OpenSession(account),
                    Name = account.Data.Account.Name,
                    IsLoggedIn = true,
                    RequestSucceeded = true
                };
            });
        }
    }
}
