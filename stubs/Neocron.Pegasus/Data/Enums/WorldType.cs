// Stand-in for the game data library Neocron.Pegasus (not to be had): the world types.
namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// The type of a world instance (values of this stand-in's own).
    /// </summary>
    public enum WorldType
    {
        Default,
        Outdoor,
        Dungeon,
        Apartment
    }
}
