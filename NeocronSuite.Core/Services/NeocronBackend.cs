/*
 * Gives static access to the six backend services, resolving each from the IoC container on every
 * read with nothing cached here, so each use goes back to the container. SessionService logs in
 * and checks sessions through SessionManagement, and NeocronSuiteService reaches accounts through
 * MembershipManagement.
 */
using NeocronSuite.Core.DefinitionProvider;
using NeocronSuite.Core.EnvironmentManagement;
using NeocronSuite.Core.GameServerManagement;
using NeocronSuite.Core.SessionManagement;
using uneX.Hurricane;

namespace NeocronSuite.Core.Services
{
    /// <summary>
    /// Client side of the game backend: each service is the implementation that IoC finds.
    /// </summary>
    public static class NeocronBackend
    {
        public static ISessionManagement SessionManagement => IoC.Required<ISessionManagement>();

        public static IMembershipManagement MembershipManagement => IoC.Required<IMembershipManagement>();

        public static IEnvironmentManagement EnvironmentManagement => IoC.Required<IEnvironmentManagement>();

        public static IGameServerManagement GameServerManagement => IoC.Required<IGameServerManagement>();

        public static IDynamicContentManagement DynamicContentManagement => IoC.Required<IDynamicContentManagement>();

        public static IDefinitionProvider DefinitionProvider => IoC.Required<IDefinitionProvider>();
    }
}
