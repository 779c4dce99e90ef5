// Stand-in for the game data library Neocron.Pegasus (not to be had): the kinds of file store.
namespace Neocron.Pegasus.IO.VirtualFileSystem
{
    /// <summary>
    /// Kind of store; the names Local and Remote are the same values as FileIO and WebIO.
    /// </summary>
    public enum VirtualSystemType
    {
        Undefined = 0,
        FileIO = 1,
        WebIO = 2,
        Local = FileIO,
        Remote = WebIO
    }
}
