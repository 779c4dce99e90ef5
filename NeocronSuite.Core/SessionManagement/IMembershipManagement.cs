using System;
using System.Collections.Generic;
using Neocron.Pegasus.Data.Dto.Links;
using NeocronSuite.Core.Services;

namespace NeocronSuite.Core.SessionManagement
{
    /// <summary>
    /// Account data of the game backend.
    /// </summary>
    public interface IMembershipManagement
    {
        /// <summary>
        /// Account data by account name; "master" names the account that owns the session.
        /// </summary>
        AccountListResult GetAccount(Guid token, string accountName);
    }

    public class AccountListResult : BackendResult
    {
        public List<AccountData> Accounts { get; set; } = new List<AccountData>();
    }
}
