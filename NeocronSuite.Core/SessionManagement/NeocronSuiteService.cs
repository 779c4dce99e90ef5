using NeocronSuite.Core.Services;

namespace NeocronSuite.Core.SessionManagement
{
    /// <summary>
    /// Base of the plugins' services that talk to the game backend.
    /// </summary>
    public abstract class NeocronSuiteService
    {
        protected IMembershipManagement MembershipManagement => NeocronBackend.MembershipManagement;
    }
}
