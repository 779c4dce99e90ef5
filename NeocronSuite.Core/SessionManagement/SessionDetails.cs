using System;
using NeocronSuite.Core.Services;

namespace NeocronSuite.Core.SessionManagement
{
    /// <summary>
    /// The session a login attempt produced; a failed attempt carries its message and no token.
    /// </summary>
    public class SessionDetails : BackendResult
    {
        /// <summary>
        /// Identifies the session in every further backend call.
        /// </summary>
        public Guid Token { get; set; }

        /// <summary>
        /// Account name the session belongs to.
        /// </summary>
        public string Name { get; set; }

        public bool IsLoggedIn { get; set; }
    }
}
