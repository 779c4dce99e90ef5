// Stand-in for the game's backend services (not to be had): the online storage behind Neocron.Pegasus's web file system.
using System;
using System.Collections.Generic;
using System.Linq;
using Neocron.Pegasus.IO.VirtualFileSystem;
using uneX.Hurricane.Attributes;

namespace NeocronBackend
{
    /// <summary>
    /// The files of the data file's sections; the credentials are the token of a live session.
    /// </summary>
    [DefaultImplementationOf(Type = typeof(IWebStorageBackend), InstanceType = InstanceType.SingletonInstance)]
    public class WebStorageBackend : IWebStorageBackend
    {
        public IList<string> GetSections(string credentials)
        {
            return Use(credentials, data => data.Sections.Select(s => s.Name).ToList());
        }

        public IList<string> GetFileList(string credentials, string section)
        {
            return Use(credentials, data => BackendStore.Section(data, section).Files.Select(f => f.Path).ToList());
        }

        public byte[] Get(string credentials, string section, string path)
        {
            return Use(credentials, data => (byte[])Find(BackendStore.Section(data, section), path)?.Data.Clone());
        }

        public void Set(string credentials, string section, string path, byte[] data)
        {
            Use(credentials, store =>
            {
                var target = BackendStore.Section(store, section);
                var file = Find(target, path);
                if (file == null)
                    target.Files.Add(file = new StoredFile { Path = path.Replace('/', '\\') });
                file.Data = (byte[])data.Clone();
                BackendStore.Save();
                return file;
            });
        }

        private static StoredFile Find(SectionRecord section, string path)
        {
            return section.Files.FirstOrDefault(f => string.Equals(f.Path, path.Replace('/', '\\'), StringComparison.OrdinalIgnoreCase));
        }

        private static T Use<T>(string credentials, Func<BackendData, T> work)
        {
            if (!Guid.TryParse(credentials, out var token) || BackendStore.SessionAccount(token) == null)
                throw new UnauthorizedAccessException("The session is not valid, please log in.");
            return BackendStore.Use(work);
        }
    }
}
