// Stand-in for the game data library Neocron.Pegasus (not to be had): text definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// A text of the game, for example an item description in section ITEMDESC.
    /// </summary>
    [DataContract]
    public class TextSetting : NeocronSettingBase
    {
        [DataMember] public string Text { get; set; }
    }
}
