// Stand-in for the game data library Neocron.Pegasus (not to be had): one entry of a store.
namespace Neocron.Pegasus.IO.VirtualFileSystem
{
    public interface IVirtualFileSystemEntity
    {
        /// <summary>
        /// The relative path of the entry.
        /// </summary>
        string FilePath { get; }

        VirtualFileSystemEntityType EntityType { get; }
    }
}
