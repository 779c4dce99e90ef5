// Stand-in for the game data library Neocron.Pegasus (not to be had): the backend calls the online storage runs on.
using System.Collections.Generic;

namespace Neocron.Pegasus.IO.VirtualFileSystem
{
    /// <summary>
    /// The online storage of the backend, resolved through the IoC; every call carries the session token.
    /// </summary>
    public interface IWebStorageBackend
    {
        IList<string> GetSections(string credentials);

        IList<string> GetFileList(string credentials, string section);

        byte[] Get(string credentials, string section, string path);

        void Set(string credentials, string section, string path, byte[] data);
    }
}
