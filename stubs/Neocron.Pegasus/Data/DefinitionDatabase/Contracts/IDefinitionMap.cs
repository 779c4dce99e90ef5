// Stand-in for the game data library Neocron.Pegasus (not to be had): the contract of a definition file map.
using System;

namespace Neocron.Pegasus.Data.DefinitionDatabase.Contracts
{
    /// <summary>
    /// A definition file (<see cref="FileName"/>, relative to the root of a file system) and the DTO type
    /// of its entries.
    /// </summary>
    public interface IDefinitionMap
    {
        string FileName { get; }

        Type DefinitionType { get; }
    }
}
