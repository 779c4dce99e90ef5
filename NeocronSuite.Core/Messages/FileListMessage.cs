using System.Collections.Generic;
using Neocron.Pegasus.IO.VirtualFileSystem;
using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// Asks for the files of the active virtual file system.
    /// </summary>
    public class FileListMessage : PluginMessageBase
    {
        public FileListMessage() : base(PluginMessageType.GetFileList)
        {
        }

        public List<VirtualFileInformation> List { get; set; }
    }
}
