// Stand-in for the game data library Neocron.Pegasus (not to be had): a definition with the definitions it is composed of.
using System.Collections.Generic;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;

namespace Neocron.Pegasus.Data
{
    /// <summary>
    /// The <see cref="References"/> of a definition, as DefinitionComposer finds them.
    /// </summary>
    public class DefinitionComposition
    {
        public DefinitionComposition(List<DefinitionReference> references)
        {
            References = references;
        }

        public List<DefinitionReference> References { get; }
    }

    /// <summary>
    /// One definition that a composition refers to.
    /// </summary>
    public class DefinitionReference
    {
        public DefinitionReference(NeocronDefinitionBase definitionEntry)
        {
            DefinitionEntry = definitionEntry;
        }

        public NeocronDefinitionBase DefinitionEntry { get; }
    }
}
