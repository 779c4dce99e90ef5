// Stand-in for the game data library Neocron.Pegasus (not to be had): base of the definition file maps.
using System;
using Neocron.Pegasus.Data.DefinitionDatabase.Contracts;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;

namespace Neocron.Pegasus.Data.DefinitionDatabase.Maps
{
    /// <summary>
    /// Ties a definition file of the game's file system to the DTO type of its entries.
    /// </summary>
    public abstract class DefinitionMap<T> : IDefinitionMap where T : NeocronDefinitionBase, new()
    {
        protected DefinitionMap(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public Type DefinitionType => typeof(T);
    }
}
