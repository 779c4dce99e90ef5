// Stand-in for the game data library Neocron.Pegasus (not to be had): the targets of item modifications.
namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// What an item modification changes; FlagsModifications sets flags.
    /// </summary>
    public enum ModificationTargets
    {
        None,
        FlagsModifications
    }
}
