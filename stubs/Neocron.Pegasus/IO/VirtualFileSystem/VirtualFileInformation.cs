// Stand-in for the game data library Neocron.Pegasus (not to be had): a listed entry of a store.
namespace Neocron.Pegasus.IO.VirtualFileSystem
{
    /// <summary>
    /// A file of a store's listing; it is its own entity.
    /// </summary>
    public class VirtualFileInformation : IVirtualFileSystemEntity
    {
        public VirtualFileInformation(string filePath, VirtualFileSystemEntityType type)
        {
            FilePath = filePath;
            Type = type;
        }

        public string FilePath { get; }

        public VirtualFileSystemEntityType Type { get; }

        VirtualFileSystemEntityType IVirtualFileSystemEntity.EntityType => Type;
    }
}
