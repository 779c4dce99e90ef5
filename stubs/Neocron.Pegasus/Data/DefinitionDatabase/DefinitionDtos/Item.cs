// Stand-in for the game data library Neocron.Pegasus (not to be had): item definition.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    /// <summary>
    /// An item. <see cref="ItemFlags"/>, <see cref="GfxMods"/> and <see cref="ItemType"/> hold the values of
    /// the enums ItemFlag, ItemGfxFlag and ItemType; <see cref="TextDescriptionId"/> names a TextSetting of
    /// section ITEMDESC (0: none).
    /// </summary>
    [DataContract]
    public class Item : NeocronDefinitionBase
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public int ItemType { get; set; }
        [DataMember] public int ItemFlags { get; set; }
        [DataMember] public int GfxMods { get; set; }
        [DataMember, DefinitionReference(typeof(TextSetting), Section = "ITEMDESC")] public int TextDescriptionId { get; set; }
        [DataMember] public int BitmapIndex { get; set; }
        [DataMember] public int BitmapNumber { get; set; }
        [DataMember] public int SizeX { get; set; }
        [DataMember] public int SizeY { get; set; }
        [DataMember] public int TechLevel { get; set; }
        [DataMember] public int Stackable { get; set; }
    }
}
