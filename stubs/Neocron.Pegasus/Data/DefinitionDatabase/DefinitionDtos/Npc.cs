// Stand-in for the game data library Neocron.Pegasus (not to be had): NPC definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// An NPC; the absolute value of <see cref="ModelId"/> is the identifier of its Character.
    /// </summary>
    [DataContract]
    public class Npc : NeocronDefinitionBase
    {
        [DataMember] public int ModelId { get; set; }
        [DataMember] public int Skill { get; set; }
        [DataMember] public int Health { get; set; }
        [DataMember] public string AiScript { get; set; }
        [DataMember] public string DialogScript { get; set; }
        [DataMember] public float DamageMod { get; set; }
        [DataMember] public int FactionId { get; set; }
    }
}
