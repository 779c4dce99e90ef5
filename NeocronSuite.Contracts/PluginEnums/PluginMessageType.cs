namespace NeocronSuite.Contracts.PluginEnums
{
    /// <summary>
    /// What a message asks for. The parts name some kinds under several names; those names share
    /// one value.
    /// </summary>
    public enum PluginMessageType
    {
        Unknown = 0,
        Request,
        HostApplicationRequest,
        NeocronInterfaceRequest,
        DynamicUpdateRequest,

        /// <summary>
        /// Read or write a file: a path with a drive colon goes to the disk, any other to the
        /// virtual file system.
        /// </summary>
        FileIo,
        FileIoRequest = FileIo,
        IO = FileIo,

        /// <summary>
        /// Open or edit content in the plugin that handles its type.
        /// </summary>
        HandleContent,
        HandleContentRequest = HandleContent,
        OpenFileContent = HandleContent,
        Handle = HandleContent,
        Edit = HandleContent,

        /// <summary>
        /// Edited content that did not come from a file, sent back to the plugin that asked for
        /// the edit (a dynamic script goes up to the server).
        /// </summary>
        Save,
        ItContentUploadTrigger = Save,

        GetFileList,
        GetActiveVfs,
        Log
    }
}
