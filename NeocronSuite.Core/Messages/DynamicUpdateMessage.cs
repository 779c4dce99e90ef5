/*
 * Carries one changed definition with its version, and the host, port and credentials of a running
 * game server; SendUpdate is the only action kind.
 */
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// A changed definition sent to a game server while it runs.
    /// </summary>
    public class DynamicUpdateMessage : PluginMessageBase
    {
        /// <summary>
        /// Types every instance as DynamicUpdateRequest through the base constructor.
        /// </summary>
        public DynamicUpdateMessage() : base(PluginMessageType.DynamicUpdateRequest)
        {
        }

        public NeocronDynamicUpdateType ActionType { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public NeocronDefinitionBase Definition { get; set; }

        public int Version { get; set; }
    }

    public enum NeocronDynamicUpdateType
    {
        SendUpdate
    }
}
