using NeocronSuite.Contracts.Exceptions;
using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Contracts.Messages
{
    /// <summary>
    /// A request passed between the host and the plugins; the handling plugin reports through
    /// <see cref="State"/>.
    /// </summary>
    public interface INeocronSuitePluginMessage
    {
        PluginMessageType Type { get; set; }

        PluginMessageTypeState State { get; set; }

        PluginException Exception { get; set; }
    }
}
