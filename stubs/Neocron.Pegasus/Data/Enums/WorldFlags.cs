// Stand-in for the game data library Neocron.Pegasus (not to be had): the world flags.
using System;

namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// Flags of a world instance (values of this stand-in's own).
    /// </summary>
    [Flags]
    public enum WorldFlags
    {
        Pvp = 1,
        SafeZone = 2,
        Indoor = 4,
        Closed = 8
    }
}
