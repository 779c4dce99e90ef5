// Stand-in for the game data library Neocron.Pegasus (not to be had): the change event of the definition pool.
using System;
using Neocron.Pegasus.IO.VirtualFileSystem;

namespace Neocron.Pegasus.Data.DefinitionDatabase
{
    /// <summary>
    /// The entries of <see cref="FileSystem"/> changed by <see cref="Action"/>.
    /// </summary>
    public class DefinitionPoolServiceEntryEventArgs : EventArgs
    {
        public DefinitionPoolServiceEntryEventArgs(IVirtualFileSystem fileSystem, DefinitionPoolEntryAction action)
        {
            FileSystem = fileSystem;
            Action = action;
        }

        public IVirtualFileSystem FileSystem { get; }

        public DefinitionPoolEntryAction Action { get; }
    }
}
