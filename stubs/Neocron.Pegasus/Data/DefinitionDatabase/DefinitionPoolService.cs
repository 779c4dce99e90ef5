// Stand-in for the game data library Neocron.Pegasus (not to be had): the definition pool.
using System;
using System.Collections.Generic;
using System.Linq;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.DTOReader;
using Neocron.Pegasus.IO.VirtualFileSystem;
using uneX.Hurricane.Attributes;

namespace Neocron.Pegasus.Data.DefinitionDatabase
{
    /// <summary>
    /// Loads a type's entries from its map's file on first use and keeps them per file system.
    /// </summary>
    [DefaultImplementationOf(Type = typeof(IDefinitionPoolService), InstanceType = InstanceType.SingletonInstance)]
    public class DefinitionPoolService : IDefinitionPoolService
    {
        private readonly object _sync = new object();
        private readonly Dictionary<IVirtualFileSystem, Dictionary<Type, List<NeocronDefinitionBase>>> _pools =
            new Dictionary<IVirtualFileSystem, Dictionary<Type, List<NeocronDefinitionBase>>>();
        private IVirtualFileSystem _defaultFileSystem;

        public event EventHandler<DefinitionPoolServiceEntryEventArgs> OnEntriesHaveChanged;

        public void SetDefaultFileSystem(IVirtualFileSystem fileSystem)
        {
            _defaultFileSystem = fileSystem;
        }

        public List<NeocronDefinitionBase> GetEntries(Type definitionType, IVirtualFileSystem fileSystem)
        {
            lock (_sync)
            {
                return Pool(definitionType, ref fileSystem)?.ToList();
            }
        }

        public List<T> GetEntries<T>(IVirtualFileSystem fileSystem) where T : NeocronDefinitionBase =>
            GetEntries(typeof(T), fileSystem)?.Cast<T>().ToList();

        public List<NeocronDefinitionBase> GetEntriesByMapType(Type mapType, IVirtualFileSystem fileSystem) =>
            GetEntries(DefinitionService.Maps.FirstOrDefault(map => map.GetType() == mapType)?.DefinitionType, fileSystem);

        public void AddEntry<T>(T entry, IVirtualFileSystem fileSystem) where T : NeocronDefinitionBase => AddEntry(entry.GetType(), entry, fileSystem);

        public void AddEntry(Type definitionType, NeocronDefinitionBase entry, IVirtualFileSystem fileSystem)
        {
            lock (_sync)
            {
                var entries = Pool(definitionType, ref fileSystem);
                if (entries == null || entries.Contains(entry))
                    return;
                entries.Add(entry);
            }
            Raise(fileSystem, DefinitionPoolEntryAction.Added);
        }

        public void RemoveEntry<T>(T entry, IVirtualFileSystem fileSystem) where T : NeocronDefinitionBase
        {
            if (entry != null)
                RemoveEntry(entry.GetType(), entry, fileSystem);
        }

        public void RemoveEntry(Type definitionType, NeocronDefinitionBase entry, IVirtualFileSystem fileSystem)
        {
            lock (_sync)
            {
                if (Pool(definitionType, ref fileSystem)?.Remove(entry) != true)
                    return;
            }
            Raise(fileSystem, DefinitionPoolEntryAction.Deleted);
        }

        public void Persist(Type definitionType, IVirtualFileSystem fileSystem)
        {
            byte[] data;
            lock (_sync)
            {
                var entries = Pool(definitionType, ref fileSystem);
                if (entries == null)
                    return;
                data = DefinitionTextFormat.Write(definitionType, entries.OrderBy(x => x.Identifier));
            }
            fileSystem.Set(DefinitionService.GetMapByDefinitionType(definitionType).FileName, data);
            Raise(fileSystem, DefinitionPoolEntryAction.Updated);
        }

        /// <summary>
        /// The live entry list of the type in the file system (the default one for null, which is then
        /// returned through <paramref name="fileSystem"/>), loaded on first use; null without a file system or map.
        /// </summary>
        private List<NeocronDefinitionBase> Pool(Type definitionType, ref IVirtualFileSystem fileSystem)
        {
            fileSystem = fileSystem ?? _defaultFileSystem;
            var map = definitionType == null ? null : DefinitionService.GetMapByDefinitionType(definitionType);
            if (fileSystem == null || map == null)
                return null;

            if (!_pools.TryGetValue(fileSystem, out var pool))
                _pools[fileSystem] = pool = new Dictionary<Type, List<NeocronDefinitionBase>>();
            if (!pool.TryGetValue(definitionType, out var entries))
            {
                var data = fileSystem.Get(map.FileName);
                pool[definitionType] = entries = data == null ? new List<NeocronDefinitionBase>() : DefinitionTextFormat.Read(definitionType, data);
            }
            return entries;
        }

        private void Raise(IVirtualFileSystem fileSystem, DefinitionPoolEntryAction action)
        {
            OnEntriesHaveChanged?.Invoke(this, new DefinitionPoolServiceEntryEventArgs(fileSystem, action));
        }
    }
}
