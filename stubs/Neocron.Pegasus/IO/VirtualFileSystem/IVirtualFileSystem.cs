// Stand-in for the game data library Neocron.Pegasus (not to be had): the contract of a mountable file store.
using System;
using System.Collections.Generic;

namespace Neocron.Pegasus.IO.VirtualFileSystem
{
    /// <summary>
    /// A file store addressed by relative paths: a local folder or the online storage.
    /// </summary>
    public interface IVirtualFileSystem
    {
        /// <summary>
        /// The folder or address of the store.
        /// </summary>
        string BasePath { get; set; }

        VirtualSystemType StorageType { get; }

        /// <summary>
        /// When set before <see cref="Load"/>, changes made outside are reported through <see cref="OnEntityHasChanged"/>.
        /// </summary>
        bool TrackExternalChanges { get; set; }

        /// <summary>
        /// The session token the store is opened with (web stores only).
        /// </summary>
        string Credentials { get; set; }

        /// <summary>
        /// The sections the store offers (web stores only).
        /// </summary>
        IEnumerable<string> Sections { get; }

        void Load();

        List<VirtualFileInformation> GetFileList();

        /// <summary>
        /// Returns the content of the file, or null when there is none.
        /// </summary>
        byte[] Get(string path);

        void Set(string path, byte[] data);

        /// <summary>
        /// Returns the entry at the path, or null when there is none.
        /// </summary>
        IVirtualFileSystemEntity GetEntity(string path);

        event EventHandler<VirtualFileSystemEntityChangedEventArgs> OnEntityHasChanged;
    }
}
