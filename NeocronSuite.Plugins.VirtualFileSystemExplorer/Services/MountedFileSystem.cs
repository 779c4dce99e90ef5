/*
 * Holds one mounted virtual file system together with its explorer view model, its default flag
 * and its owning service, and raises a change notification on each property set. Assigning
 * FileSystem subscribes to that instance's entity-change event, and every change is then passed on
 * to the explorer view model once one is assigned.
 */
using Neocron.Pegasus.IO.VirtualFileSystem;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.VirtualFileSystemExplorer.Services {
    public class MountedFileSystem : ViewModel<MountedFileSystem> {
        private IVirtualFileSystem _fileSystem;
        private ViewModel.ExplorerViewModel _explorerViewModel;
        private bool _isDefault;
        private VirtualFileSystemService _service;
        public IVirtualFileSystem FileSystem
        {
            get { return _fileSystem; }
            set
            {
                _fileSystem = value;
                Notify();
                // The subscription runs after Notify and targets the newly assigned instance, so
                // assigning null throws here.
                AttachHandlers();
            }
        }
        private void AttachHandlers() {
            FileSystem.OnEntityHasChanged += FileSystem_OnEntityHasChanged;
        }

        private void FileSystem_OnEntityHasChanged(object sender, VirtualFileSystemEntityChangedEventArgs e) {
            // The null check drops any change raised before ExplorerViewModel is set.
            _explorerViewModel?.EntityHasChanged(FileSystem, e);
        }

        public ViewModel.ExplorerViewModel ExplorerViewModel
        {
            get { return _explorerViewModel; }
            set
            {
                _explorerViewModel = value;
                Notify();
            }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                Notify();
            }
        }

        public VirtualFileSystemService Service
        {
            get { return _service; }
            set
            {
                _service = value;
                Notify();
            }
        }
    }
}
