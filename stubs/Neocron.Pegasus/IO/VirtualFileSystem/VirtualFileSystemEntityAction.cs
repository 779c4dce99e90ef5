// Stand-in for the game data library Neocron.Pegasus (not to be had): the kinds of change to a store entry.
namespace Neocron.Pegasus.IO.VirtualFileSystem
{
    public enum VirtualFileSystemEntityAction
    {
        Add,
        Update,
        Rename,
        Delete
    }
}
