// Stand-in for the game data library Neocron.Pegasus (not to be had): world definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// The name of a world identifier.
    /// </summary>
    [DataContract]
    public class World : NeocronDefinitionBase
    {
        [DataMember] public string Name { get; set; }
    }
}
