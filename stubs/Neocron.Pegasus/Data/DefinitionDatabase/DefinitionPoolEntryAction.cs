// Stand-in for the game data library Neocron.Pegasus (not to be had): what changed in the definition pool.
namespace Neocron.Pegasus.Data.DefinitionDatabase
{
    /// <summary>
    /// A change of the definition pool; the callers name some values twice.
    /// </summary>
    public enum DefinitionPoolEntryAction
    {
        Added,
        Add = Added,
        Deleted,
        Delete = Deleted,
        /// <summary>The entries of a type were written back to their file.</summary>
        Updated,
        Replaced
    }
}
