// Stand-in for the game data library Neocron.Pegasus (not to be had): weapon family definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// A family of weapons that an auto-balancing rule set can target.
    /// </summary>
    [DataContract]
    public class WeaponFamily : NeocronDefinitionBase
    {
        [DataMember] public string Name { get; set; }
    }
}
