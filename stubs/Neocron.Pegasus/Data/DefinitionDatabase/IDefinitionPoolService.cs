// Stand-in for the game data library Neocron.Pegasus (not to be had): the contract of the definition pool.
using System;
using System.Collections.Generic;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.IO.VirtualFileSystem;

namespace Neocron.Pegasus.Data.DefinitionDatabase
{
    /// <summary>
    /// The definitions of each file system, loaded once per type and shared by all editors. A null file
    /// system means the default one; without a default, reads give null and changes are dropped.
    /// </summary>
    public interface IDefinitionPoolService
    {
        event EventHandler<DefinitionPoolServiceEntryEventArgs> OnEntriesHaveChanged;

        void SetDefaultFileSystem(IVirtualFileSystem fileSystem);

        /// <summary>
        /// A copy of the list of entries of <paramref name="definitionType"/>; null for a type without a map.
        /// </summary>
        List<NeocronDefinitionBase> GetEntries(Type definitionType, IVirtualFileSystem fileSystem);

        List<T> GetEntries<T>(IVirtualFileSystem fileSystem) where T : NeocronDefinitionBase;

        List<NeocronDefinitionBase> GetEntriesByMapType(Type mapType, IVirtualFileSystem fileSystem);

        void AddEntry(Type definitionType, NeocronDefinitionBase entry, IVirtualFileSystem fileSystem);

        void AddEntry<T>(T entry, IVirtualFileSystem fileSystem) where T : NeocronDefinitionBase;

        void RemoveEntry(Type definitionType, NeocronDefinitionBase entry, IVirtualFileSystem fileSystem);

        void RemoveEntry<T>(T entry, IVirtualFileSystem fileSystem) where T : NeocronDefinitionBase;

        /// <summary>
        /// Writes the entries of <paramref name="definitionType"/>, by identifier, into their file.
        /// </summary>
        void Persist(Type definitionType, IVirtualFileSystem fileSystem);
    }
}
