using System.Linq;
using Neocron.Pegasus.Data.Dto.Links;
using NeocronSuite.Core;
using NeocronSuite.Core.SessionManagement;

namespace NeocronSuite.Plugins.MemberShip.Services
{
    public class MemberShipService :NeocronSuiteService
    {
        public AccountData GetAccountData(SessionDetails currentSession)
        {
            // This always asks for the "master" account tied to the session token.
            var result = MembershipManagement.GetAccount(currentSession.Token, "master");
            // A failed request or an empty account list gives an empty AccountData, not null. On
            // success the first account is returned.
            if (!result.RequestSucceeded)
                return new AccountData();

            return result.Accounts.FirstOrDefault() ?? new AccountData();

        }
    }
}
