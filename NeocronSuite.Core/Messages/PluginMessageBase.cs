using NeocronSuite.Contracts.Exceptions;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// Base of the suite's messages; each message kind sets its <see cref="Type"/> on construction.
    /// </summary>
    public abstract class PluginMessageBase : INeocronSuitePluginMessage
    {
        protected PluginMessageBase(PluginMessageType type)
        {
            Type = type;
        }

        public PluginMessageType Type { get; set; }

        public PluginMessageTypeState State { get; set; }

        public PluginException Exception { get; set; }
    }
}
