// Stand-in for the game data library Neocron.Pegasus (not to be had): model definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// The model file of a model identifier; characters use section PLAYER.
    /// </summary>
    [DataContract]
    public class ModelSetting : NeocronSettingBase
    {
        [DataMember] public string File { get; set; }
    }
}
