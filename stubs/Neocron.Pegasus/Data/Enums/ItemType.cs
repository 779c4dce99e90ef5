// Stand-in for the game data library Neocron.Pegasus (not to be had): the item types.
namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// The type of an item (values of this stand-in's own, after the item definition kinds).
    /// </summary>
    public enum ItemType
    {
        None,
        Weapon,
        Ammo,
        Implant,
        Drug,
        Resource,
        Container,
        Mod,
        Plan,
        BlueprintPiece,
        Hack
    }
}
