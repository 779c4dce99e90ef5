// Stand-in for the game data library Neocron.Pegasus (not to be had): base of the definition DTOs.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// One entry of a definition file. Its public read/write properties of simple types are the
    /// columns of the file (see DefinitionTextFormat); [DataMember]s travel through the dynamic updater.
    /// </summary>
    [DataContract]
    public abstract class NeocronDefinitionBase
    {
        [DataMember] public int Identifier { get; set; }
        [DataMember] public bool IsActive { get; set; }
    }
}
