// Stand-in for the game data library Neocron.Pegasus (not to be had): the item flags.
using System;

namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// Flags of an item (values of this stand-in's own).
    /// </summary>
    [Flags]
    public enum ItemFlag
    {
        None = 0,
        Rare = 1,
        NoTrade = 2,
        NoDrop = 4,
        Quest = 8
    }
}
