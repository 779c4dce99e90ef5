// Stand-in for the game data library Neocron.Pegasus (not to be had): the definition database of one file kind.
using System.Collections.Generic;
using System.Linq;
using Neocron.Pegasus.Data.DefinitionDatabase.Contracts;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.DTOReader;

namespace Neocron.Pegasus.Data.DefinitionDatabase
{
    /// <summary>
    /// Reads and writes the files of map <typeparamref name="TMap"/>, whose entries are <typeparamref name="T"/>,
    /// in <see cref="DefinitionTextFormat"/>. Empty or missing content reads as no definitions.
    /// </summary>
    public class DefinitionDatabase<TMap, T> : IDefinitionDatabase
        where TMap : IDefinitionMap, new()
        where T : NeocronDefinitionBase, new()
    {
        public IEnumerable<T> Get(byte[] data) => GetAsBase(data).Cast<T>().ToList();

        public IEnumerable<NeocronDefinitionBase> GetAsBase(byte[] data) =>
            data == null ? new List<NeocronDefinitionBase>() : DefinitionTextFormat.Read(typeof(T), data);

        public byte[] BuildFromBase(IEnumerable<NeocronDefinitionBase> definitions) => DefinitionTextFormat.Write(typeof(T), definitions);
    }
}
