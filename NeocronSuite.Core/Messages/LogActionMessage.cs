using NeocronSuite.Contracts.Logging;
using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// A log entry, offered to every plugin that takes log messages.
    /// </summary>
    public class LogActionMessage : PluginMessageBase
    {
        public LogActionMessage() : base(PluginMessageType.Log)
        {
        }

        public string Message { get; set; }

        public LogLevel LogLevel { get; set; }
    }
}
