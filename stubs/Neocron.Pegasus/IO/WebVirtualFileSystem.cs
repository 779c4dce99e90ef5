// Stand-in for the game data library Neocron.Pegasus (not to be had): the online file store of the backend.
using System;
using System.Collections.Generic;
using System.Linq;
using Neocron.Pegasus.IO.VirtualFileSystem;
using uneX.Hurricane;

namespace Neocron.Pegasus.IO
{
    /// <summary>
    /// The backend's online storage: named sections of files, reached with the session token in <see cref="Credentials"/>.
    /// </summary>
    public class WebVirtualFileSystem : IVirtualFileSystem
    {
        private IList<string> _sections = new List<string>();

        /// <summary>
        /// The backend address (informational).
        /// </summary>
        public string BasePath { get; set; }

        public VirtualSystemType StorageType => VirtualSystemType.WebIO;

        public bool TrackExternalChanges { get; set; }

        public string Credentials { get; set; }

        /// <summary>
        /// The sections read by <see cref="Load"/>.
        /// </summary>
        public IEnumerable<string> Sections => _sections;

        /// <summary>
        /// The section whose files this store shows.
        /// </summary>
        public string TargetSection { get; set; }

        public event EventHandler<VirtualFileSystemEntityChangedEventArgs> OnEntityHasChanged;

        private static IWebStorageBackend Backend => IoC.Required<IWebStorageBackend>();

        public void Load()
        {
            _sections = Backend.GetSections(Credentials);
        }

        public List<VirtualFileInformation> GetFileList()
        {
            return Backend.GetFileList(Credentials, TargetSection)
                          .Select(f => new VirtualFileInformation(f, VirtualFileSystemEntityType.Data))
                          .ToList();
        }

        public byte[] Get(string path) => Backend.Get(Credentials, TargetSection, path);

        public void Set(string path, byte[] data) => Backend.Set(Credentials, TargetSection, path, data);

        public IVirtualFileSystemEntity GetEntity(string path)
        {
            return GetFileList().FirstOrDefault(f => f.FilePath == path);
        }
    }
}
