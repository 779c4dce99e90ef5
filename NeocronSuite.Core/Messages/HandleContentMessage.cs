using Neocron.Pegasus.IO.VirtualFileSystem;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// Content offered to the plugin that handles its type (by the ending of
    /// <see cref="ContentType"/>), or sent back after editing.
    /// </summary>
    public class HandleContentMessage : PluginMessageBase
    {
        public HandleContentMessage() : base(PluginMessageType.HandleContent)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// File name or extension whose ending selects the handling plugin, e.g. ".lua".
        /// </summary>
        public string ContentType { get; set; }

        public byte[] Content { get; set; }

        /// <summary>
        /// The read that the content came from; null when it came from no file.
        /// </summary>
        public FileIoMessage FileContextMessage { get; set; }

        /// <summary>
        /// The virtual file system the content came from, if any.
        /// </summary>
        public IVirtualFileSystem VirtualFileSystemContext { get; set; }

        /// <summary>
        /// The plugin that sent the content.
        /// </summary>
        public INeocronSuitePlugin Source { get; set; }
    }
}
