// Stand-in for the game data library Neocron.Pegasus (not to be had): texture definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// A texture: <see cref="NeocronSettingBase.Section"/> is its category, <see cref="File"/> the path of the
    /// image inside the file system.
    /// </summary>
    [DataContract]
    public class TextureSetting : NeocronSettingBase
    {
        [DataMember] public string File { get; set; }
        [DataMember] public int MipMapLevel { get; set; }
    }
}
