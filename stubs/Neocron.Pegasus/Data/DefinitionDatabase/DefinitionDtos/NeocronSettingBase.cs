// Stand-in for the game data library Neocron.Pegasus (not to be had): base of the definitions kept in sections.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// A definition of an .ini file, whose identifiers count within their <see cref="Section"/>.
    /// </summary>
    [DataContract]
    public abstract class NeocronSettingBase : NeocronDefinitionBase
    {
        [DataMember] public string Section { get; set; }
    }
}
