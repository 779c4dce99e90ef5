// Stand-in for the game data library Neocron.Pegasus (not to be had): weapon definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// A weapon; an auto-balancing rule set keeps one as the template of a family.
    /// </summary>
    [DataContract]
    public class Weapon : NeocronDefinitionBase
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public int ItemId { get; set; }
        /// <summary>A WeaponTypeClass value.</summary>
        [DataMember] public int WeaponType { get; set; }
        /// <summary>Ammo identifiers; 0: empty slot; -n: direct damage with the Damage n.</summary>
        [DataMember] public int Ammo1 { get; set; }
        [DataMember] public int Ammo2 { get; set; }
        [DataMember] public int Ammo3 { get; set; }
        [DataMember] public int Ammo4 { get; set; }
        [DataMember] public int ShotCount { get; set; }
        [DataMember] public int ClipSize { get; set; }
        [DataMember] public int AmmoUsePerShot { get; set; }
        [DataMember] public int StaminaUsePerShot { get; set; }
        [DataMember] public float ShotTime { get; set; }
        [DataMember] public float ShotGap { get; set; }
        [DataMember] public float PsiUsePerShot { get; set; }
        [DataMember] public float AimSpeed { get; set; }
        [DataMember] public float MinTarget { get; set; }
        [DataMember] public float MaxTarget { get; set; }
        [DataMember] public float Range { get; set; }
        [DataMember] public float UpThrow { get; set; }
        [DataMember] public bool IsRare { get; set; }
    }
}
