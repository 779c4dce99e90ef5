using NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// Reads or writes a file: a name with a drive colon on disk (core plugin), any other in the
    /// active virtual file system.
    /// </summary>
    public class FileIoMessage : PluginMessageBase
    {
        public FileIoMessage() : base(PluginMessageType.FileIo)
        {
        }

        public IoActionType Action { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// The content written, or read back.
        /// </summary>
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// The parts say Read and Open for reading, Save and Write for writing.
    /// </summary>
    public enum IoActionType
    {
        Read = 0,
        Open = Read,
        Save,
        Write = Save
    }
}
