// Stand-in for the game data library Neocron.Pegasus (not to be had): shot definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// A shot; a damage slot of an auto-balancing rule set keeps one as its template.
    /// </summary>
    [DataContract]
    public class Shot : NeocronDefinitionBase
    {
    }
}
