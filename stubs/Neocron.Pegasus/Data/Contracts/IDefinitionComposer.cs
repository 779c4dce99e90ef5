// Stand-in for the game data library Neocron.Pegasus (not to be had): the contract of the definition composer.
using System;

namespace Neocron.Pegasus.Data.Contracts
{
    /// <summary>
    /// Finds the definitions that belong to one definition.
    /// </summary>
    public interface IDefinitionComposer
    {
        /// <summary>
        /// The composition of the <paramref name="definitionType"/> entry <paramref name="identifier"/>, or null
        /// when there is no such entry.
        /// </summary>
        DefinitionComposition GetByType(Type definitionType, int identifier);
    }
}
