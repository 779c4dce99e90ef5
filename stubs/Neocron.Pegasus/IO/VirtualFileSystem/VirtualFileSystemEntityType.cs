// Stand-in for the game data library Neocron.Pegasus (not to be had): the kinds of store entry.
namespace Neocron.Pegasus.IO.VirtualFileSystem
{
    /// <summary>
    /// Kind of entry: a plain file (Data), a packed archive (Pack) or a stream file (Stream).
    /// </summary>
    public enum VirtualFileSystemEntityType
    {
        Data,
        Pack,
        Stream
    }
}
