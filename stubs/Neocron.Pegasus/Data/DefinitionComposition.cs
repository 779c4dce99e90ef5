// Stand-in for the game data library Neocron.Pegasus (not to be had): a definition with the definitions it is composed of.
using System.Collections.Generic;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;

namespace Neocron.Pegasus.Data
{
    /// <summary>
    /// A definition and its <see cref="References"/>, as DefinitionComposer finds them.
    /// </summary>
    public class DefinitionComposition
    {
        public DefinitionComposition(NeocronDefinitionBase definition, List<DefinitionReference> references)
        {
            Definition = definition;
            References = references;
        }

        public NeocronDefinitionBase Definition { get; }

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
