// Stand-in for the game data library Neocron.Pegasus (not to be had): character definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// A character; <see cref="Model"/> is the identifier of its ModelSetting.
    /// </summary>
    [DataContract]
    public class Character : NeocronDefinitionBase
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public int Model { get; set; }
    }
}
