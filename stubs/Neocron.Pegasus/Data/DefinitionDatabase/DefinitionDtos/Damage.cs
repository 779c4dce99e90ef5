// Stand-in for the game data library Neocron.Pegasus (not to be had): damage definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// A damage entry of a weapon's ammo.
    /// </summary>
    [DataContract]
    public class Damage : NeocronDefinitionBase
    {
        // Four slots: a DamageTarget value, the damage, and its duration in seconds (0: instant).
        [DataMember] public int DamageType1 { get; set; }
        [DataMember] public int DamageType2 { get; set; }
        [DataMember] public int DamageType3 { get; set; }
        [DataMember] public int DamageType4 { get; set; }
        [DataMember] public float DamageValue1 { get; set; }
        [DataMember] public float DamageValue2 { get; set; }
        [DataMember] public float DamageValue3 { get; set; }
        [DataMember] public float DamageValue4 { get; set; }
        [DataMember] public float DamageDuration1 { get; set; }
        [DataMember] public float DamageDuration2 { get; set; }
        [DataMember] public float DamageDuration3 { get; set; }
        [DataMember] public float DamageDuration4 { get; set; }
    }
}
