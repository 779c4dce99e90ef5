// Stand-in for the game data library Neocron.Pegasus (not to be had): the untyped face of a definition database.
using System.Collections.Generic;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;

namespace Neocron.Pegasus.Data.DefinitionDatabase
{
    /// <summary>
    /// Reads and writes the content of one kind of definition file.
    /// </summary>
    public interface IDefinitionDatabase
    {
        IEnumerable<NeocronDefinitionBase> GetAsBase(byte[] data);

        /// <summary>
        /// Builds the file content of the definitions, in the order given.
        /// </summary>
        byte[] BuildFromBase(IEnumerable<NeocronDefinitionBase> definitions);
    }
}
