using Neocron.Pegasus.IO.VirtualFileSystem;
using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// Asks for the active virtual file system.
    /// </summary>
    public class GetActiveVfsMessage : PluginMessageBase
    {
        public GetActiveVfsMessage() : base(PluginMessageType.GetActiveVfs)
        {
        }

        public IVirtualFileSystem VirtualFileSystem { get; set; }
    }
}
