using System.Drawing;
using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// Text, text colour or a raw command for the running game client.
    /// </summary>
    public class NeocronClientActionMessage : PluginMessageBase
    {
        public NeocronClientActionMessage() : base(PluginMessageType.NeocronInterfaceRequest)
        {
        }

        public NeocronClientActionType ActionType { get; set; }

        public string Message { get; set; }

        public Color Color { get; set; }
    }

    public enum NeocronClientActionType
    {
        SendMessage,

        /// <summary>
        /// Sets the colour of the following text messages.
        /// </summary>
        SendColoredMessage,
        SendRawMessage
    }
}
