// Stand-in for the game data library Neocron.Pegasus (not to be had): the links between definitions.
using System;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// On a property: its value is the identifier of a <see cref="Target"/> definition (within
    /// <see cref="Section"/> when set). On a class: its entries extend the <see cref="Target"/> entry of the
    /// same identifier. DefinitionComposer follows these links.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class DefinitionReferenceAttribute : Attribute
    {
        public DefinitionReferenceAttribute(Type target)
        {
            Target = target;
        }

        public Type Target { get; }

        public string Section { get; set; }
    }
}
