// Stand-in for the game data library Neocron.Pegasus (not to be had): the file store over a local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Neocron.Pegasus.IO.VirtualFileSystem;

namespace Neocron.Pegasus.IO
{
    /// <summary>
    /// A folder on disk as a file store; entries are the files below <see cref="BasePath"/> by relative path.
    /// </summary>
    public class LocalVirtualFileSystem : IVirtualFileSystem
    {
        private FileSystemWatcher _watcher;

        public string BasePath { get; set; }

        public VirtualSystemType StorageType => VirtualSystemType.FileIO;

        public bool TrackExternalChanges { get; set; }

        /// <summary>
        /// Not used by a local folder.
        /// </summary>
        public string Credentials { get; set; }

        public IEnumerable<string> Sections => Enumerable.Empty<string>();

        public event EventHandler<VirtualFileSystemEntityChangedEventArgs> OnEntityHasChanged;

        /// <summary>
        /// Starts watching the folder when <see cref="TrackExternalChanges"/> is set.
        /// </summary>
        public void Load()
        {
            _watcher?.Dispose();
            _watcher = null;
            if (!TrackExternalChanges || !Directory.Exists(BasePath)) return;

            _watcher = new FileSystemWatcher(BasePath) { IncludeSubdirectories = true };
            _watcher.Created += (s, e) => Raise(VirtualFileSystemEntityAction.Add, e.FullPath);
            _watcher.Changed += (s, e) => Raise(VirtualFileSystemEntityAction.Update, e.FullPath);
            _watcher.Deleted += (s, e) => Raise(VirtualFileSystemEntityAction.Delete, e.FullPath);
            _watcher.Renamed += (s, e) => Raise(VirtualFileSystemEntityAction.Rename, e.FullPath, ToRelative(e.OldFullPath));
            _watcher.EnableRaisingEvents = true;
        }

        public List<VirtualFileInformation> GetFileList()
        {
            return Directory.EnumerateFiles(BasePath, "*", SearchOption.AllDirectories)
                            .Select(f => new VirtualFileInformation(ToRelative(f), VirtualFileSystemEntityType.Data))
                            .ToList();
        }

        public byte[] Get(string path)
        {
            var fullPath = ToFull(path);
            return File.Exists(fullPath) ? File.ReadAllBytes(fullPath) : null;
        }

        public void Set(string path, byte[] data)
        {
            var fullPath = ToFull(path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllBytes(fullPath, data);
        }

        public IVirtualFileSystemEntity GetEntity(string path)
        {
            return File.Exists(ToFull(path)) ? new VirtualFileInformation(path, VirtualFileSystemEntityType.Data) : null;
        }

        private void Raise(VirtualFileSystemEntityAction action, string fullPath, string oldFile = null)
        {
            OnEntityHasChanged?.Invoke(this, new VirtualFileSystemEntityChangedEventArgs(action, ToRelative(fullPath), oldFile));
        }

        private string ToFull(string path) => Path.Combine(BasePath, path.TrimStart('\\', '/'));

        private string ToRelative(string fullPath) => fullPath.Substring(BasePath.TrimEnd('\\', '/').Length).TrimStart('\\', '/');
    }
}
