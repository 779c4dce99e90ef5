// Stand-in for the game data library Neocron.Pegasus (not to be had): requirements of an item.
using System.Runtime.Serialization;
using Neocron.Pegasus.Data.Enums;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// The requirements of the item with the same identifier: the first <see cref="NumberOfRestrictions"/>
    /// pairs of a target and its factor are in use.
    /// </summary>
    [DataContract]
    [DefinitionReference(typeof(Item))]
    public class ItemRestriction : NeocronDefinitionBase
    {
        [DataMember] public int NumberOfRestrictions { get; set; }
        [DataMember] public RequirementTargets Target1 { get; set; }
        [DataMember] public int Factor1 { get; set; }
        [DataMember] public RequirementTargets Target2 { get; set; }
        [DataMember] public int Factor2 { get; set; }
        [DataMember] public RequirementTargets Target3 { get; set; }
        [DataMember] public int Factor3 { get; set; }
        [DataMember] public RequirementTargets Target4 { get; set; }
        [DataMember] public int Factor4 { get; set; }
        [DataMember] public RequirementTargets Target5 { get; set; }
        [DataMember] public int Factor5 { get; set; }
        [DataMember] public RequirementTargets Target6 { get; set; }
        [DataMember] public int Factor6 { get; set; }
        [DataMember] public RequirementTargets Target7 { get; set; }
        [DataMember] public int Factor7 { get; set; }
        [DataMember] public RequirementTargets Target8 { get; set; }
        [DataMember] public int Factor8 { get; set; }
    }
}
