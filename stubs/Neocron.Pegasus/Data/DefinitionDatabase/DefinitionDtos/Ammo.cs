// Stand-in for the game data library Neocron.Pegasus (not to be had): ammo definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// An ammo; <see cref="ShotType"/> holds a WeaponTypeClass value.
    /// </summary>
    [DataContract]
    public class Ammo : NeocronDefinitionBase
    {
        [DataMember] public int ShotType { get; set; }
        [DataMember] public int DamageId { get; set; }
        [DataMember] public int ItemId { get; set; }
    }
}
