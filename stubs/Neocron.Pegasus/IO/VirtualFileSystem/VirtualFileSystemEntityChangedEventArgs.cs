// Stand-in for the game data library Neocron.Pegasus (not to be had): the change report of a store.
using System;

namespace Neocron.Pegasus.IO.VirtualFileSystem
{
    public class VirtualFileSystemEntityChangedEventArgs : EventArgs
    {
        public VirtualFileSystemEntityChangedEventArgs(VirtualFileSystemEntityAction action, string file, string oldFile = null)
        {
            Action = action;
            File = file;
            OldFile = oldFile;
        }

        public VirtualFileSystemEntityAction Action { get; }

        /// <summary>
        /// The relative path of the entry (its new path on a rename).
        /// </summary>
        public string File { get; }

        /// <summary>
        /// The former relative path on a rename.
        /// </summary>
        public string OldFile { get; }
    }
}
