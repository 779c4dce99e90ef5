// Stand-in for the game data library Neocron.Pegasus (not to be had): the item graphics flags.
using System;

namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// Graphics modifications of an item (values of this stand-in's own).
    /// </summary>
    [Flags]
    public enum ItemGfxFlag
    {
        None = 0,
        Glow = 1,
        Transparent = 2,
        Animated = 4
    }
}
