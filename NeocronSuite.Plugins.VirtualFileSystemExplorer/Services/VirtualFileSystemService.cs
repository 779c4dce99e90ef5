/*
 * Mounts virtual file systems and tracks every mount as a MountedFileSystem in a shared bag.
 * Construction first loads one instance of each IVirtualFileSystem implementation as a type
 * prototype, then remounts the default store saved in settings. Each mount picks the
 * implementation by storage type, creates a fresh instance, loads it (through the current session
 * for WebIO) and wraps it with an explorer view model. SetDefault flags one mount, saves it to
 * settings and hands it to the definition pool service, and OpenNewExplorer drives mounting from a
 * chooser dialog.
 */
using NeocronSuite.Core.Helpers;
using NeocronSuite.Core.ViewModels;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.Settings;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.ViewModel;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.IO.VirtualFileSystem;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using uneX.Hurricane;
using uneX.Hurricane.InterOp.Reflection;

namespace NeocronSuite.Plugins.VirtualFileSystemExplorer.Services {
    public class VirtualFileSystemService : ManagedViewModel<VirtualFileSystemService> {
        private readonly VirtualFileSystemExplorerPlugin _virtualFileSystemExplorerPlugin;
        private readonly VirtualFileSystemSettings _settings;
        private List<IVirtualFileSystem> _fileSystemTypeInstances;
        private readonly ConcurrentBag<MountedFileSystem> _mountedVirtualFileSystems = new ConcurrentBag<MountedFileSystem>();

        public VirtualFileSystemService(VirtualFileSystemExplorerPlugin virtualFileSystemExplorerPlugin) {
            _virtualFileSystemExplorerPlugin = virtualFileSystemExplorerPlugin;
            _settings = SettingsManager.GetSettings<VirtualFileSystemSettings>();
            // Order matters: LoadDefaultFileSystem calls GetFileSystemType, which reads the list
            // filled by Initialize.
            Initialize();
            LoadDefaultFileSystem();
        }

        private void LoadDefaultFileSystem() {
            if (string.IsNullOrWhiteSpace(_settings.StandardPath)) return;
            // Only FileIO paths are checked for an existing directory; web addresses go straight
            // to mounting.
            if ((_settings.VirtualSystemType == VirtualSystemType.FileIO) && !Directory.Exists(_settings.StandardPath)) return;
            // Mounting runs synchronously, so fs.FileSystem is loaded before it reaches the
            // definition pool. The IsDefault flag comes from setAsStandard rather than SetDefault,
            // so settings are not saved again.
            var fs = OpenStorage(_settings.StandardPath, _settings.VirtualSystemType, _settings.TargetSection, true, true);
            IoC.Get<IDefinitionPoolService>().SetDefaultFileSystem(fs.FileSystem);
        }

        public MountedFileSystem OpenStorage(string path, string section = "") {
            var isUrlPath = path.ToLower().StartsWith("http") || path.ToLower().StartsWith("net.tcp");
            if ((!isUrlPath) && !Directory.Exists(path)) return null;
            return OpenStorage(path, isUrlPath ? VirtualSystemType.WebIO : VirtualSystemType.FileIO, section, setAsStandard: false, syncronous: true);
        }

        public MountedFileSystem OpenStorage(string path, VirtualSystemType virtualSystemType, string section, bool setAsStandard = false, bool syncronous = false) {
            var fileSystemType = GetFileSystemType(virtualSystemType);
            var result = new MountedFileSystem();

            // With syncronous false the work goes through DoBusyAction, and the returned object is
            // filled in by ProcessStorage. With true it is complete when returned.
            if (!syncronous) {
                DoBusyAction(() => {
                    ProcessStorage(path, section, setAsStandard, fileSystemType, result);
                }, text: "Mounting file system...");
            }
            else {
                ProcessStorage(path, section, setAsStandard, fileSystemType, result);
            }

            return result;
        }

        /// <summary>
        /// Precondition: fileSystemType must not be null, otherwise CreateInstance throws. Setting
        /// FileSystem on result attaches its change handler.
        /// </summary>
        private void ProcessStorage(string path, string section, bool setAsStandard, Type fileSystemType, MountedFileSystem result) {
            // The busy flag covers creating and loading the store; the explorer view model is
            // built after it is cleared.
            SetIsBusy(true);
            var fileSystem = (IVirtualFileSystem)Activator.CreateInstance(fileSystemType);
            fileSystem.BasePath = path;
            fileSystem.TrackExternalChanges = true;
            if (fileSystem.StorageType == VirtualSystemType.WebIO) {
                try {
                    // The callback receives the session, whose token string becomes the store's
                    // credentials before Load.
                    EnsureSession(x => {
                        fileSystem.Credentials = x.CurrentSession.Token.ToString();
                        fileSystem.Load();
                        // A section of "Default", in any letter case, is replaced by the store's
                        // first section name, or null if it has none.
                        if (section.ToLower().Equals("Default".ToLower())) section = fileSystem.Sections.FirstOrDefault();
                        ((dynamic)fileSystem).TargetSection = section;
                        fileSystem.Credentials = x.CurrentSession.Token.ToString();
                    });
                }
                catch (Exception ex) {
                    Log($"Error by setting the vfs credentials. {ex}", Contracts.Logging.LogLevel.Error);
                }
            }
            else {
                fileSystem.Load();
            }
            // The entry joins the bag before its FileSystem and IsDefault are set.
            _mountedVirtualFileSystems.Add(result);
            result.FileSystem = fileSystem;
            result.IsDefault = setAsStandard;
            result.Service = this;
            SetIsBusy(false);
            result.ExplorerViewModel = new ExplorerViewModel(result, _virtualFileSystemExplorerPlugin);
        }

        private Type GetFileSystemType(VirtualSystemType virtualSystemType) {
            // Undefined falls back to FileIO.
            if(virtualSystemType == VirtualSystemType.Undefined) { virtualSystemType = VirtualSystemType.FileIO; }
            // The prototypes serve only to find a concrete type, and each mount creates its own
            // instance. If no loaded implementation has this storage type, the result is null.
            return _fileSystemTypeInstances.Where(virtualFileSystem => virtualFileSystem.StorageType == virtualSystemType).Select(virtualFileSystem => virtualFileSystem.GetType()).FirstOrDefault();
        }

        private void Initialize() {
            // Started once per service, this activator yields one instance of each
            // IVirtualFileSystem type it finds.
            var typeActivator = new TypeActivator<IVirtualFileSystem>();
            typeActivator.Start();
            _fileSystemTypeInstances = typeActivator.LoadedTypeInstances;
        }

        public MountedFileSystem GetActiveFileSystem() {
            if (_mountedVirtualFileSystems == null) return null;
            // The first flagged entry wins. SetDefault leaves only one entry flagged, but the
            // default mount from LoadDefaultFileSystem sets its flag directly.
            foreach (var entry in _mountedVirtualFileSystems) {
                if (entry.IsDefault) return entry;
            }
            return null;
        }

        protected override void ApplicationIsClosing(Core.EventArgs.AppClosingEventArgs appClosingEventArgs) {
        }

        protected override void LoginHasChanged(Core.EventArgs.LoginHasChangedEventArgs loginHasChangedEventArgs) {
        }

        protected override void HasVerifiedSession(Core.EventArgs.SessionVerifiationEventArgs sessionVerifiationEvent) { }

        /// <summary>
        /// The matching entry is saved as StandardPath, VirtualSystemType and TargetSection, so
        /// LoadDefaultFileSystem remounts it on the next construction. Every other entry is
        /// cleared, and if the argument is not in the bag, all entries end up unflagged and nothing
        /// is saved.
        /// </summary>
        public void SetDefault(MountedFileSystem mountedFileSystem) {
            foreach (var entry in _mountedVirtualFileSystems) {
                if (ReferenceEquals(mountedFileSystem, entry)) {
                    _settings.StandardPath = mountedFileSystem.FileSystem.BasePath;
                    _settings.VirtualSystemType = mountedFileSystem.FileSystem.StorageType;
                    // TargetSection is read through dynamic, just as ProcessStorage writes it.
                    // Other store types store "Default".
                    _settings.TargetSection = mountedFileSystem.FileSystem.StorageType == VirtualSystemType.WebIO ? ((dynamic)mountedFileSystem.FileSystem).TargetSection : "Default";
                    SettingsManager.SaveSettings(_settings);
                    entry.IsDefault = true;
                    IoC.Get<IDefinitionPoolService>().SetDefaultFileSystem(entry.FileSystem);
                }
                else {
                    entry.IsDefault = false;
                }
            }
        }

        public void OpenNewExplorer() {
            var dlg = new View.VirtualFileSystemChooser();
            // The web option is dimmed and made unclickable unless the session is valid and a
            // WebIO implementation was loaded.
            if (!Session.IsSessionValid() || (GetFileSystemType(VirtualSystemType.WebIO) == null)) {
                dlg.WebVfsButton.Opacity = 0.25;
                dlg.WebVfsButton.IsHitTestVisible = false;
            }
            else {
                dlg.WebVfsButton.Opacity = 1;
                dlg.WebVfsButton.IsHitTestVisible = true;
            }
            dlg.ShowDialog();
            // An empty or blank path, such as after cancelling the dialog, mounts nothing.
            if (string.IsNullOrWhiteSpace(dlg.VirtualFileSystemPath)) return;

            // Mounting runs as a busy action off the UI thread so the dialog closes at once; only
            // view creation goes back to the UI thread. A store that cannot be mounted is logged.
            DoBusyAction(() => {
                // The mount is synchronous inside the busy action, so mfs is ready for the default
                // check and view creation below.
                var mfs = OpenStorage(dlg.VirtualFileSystemPath, dlg.VirtualFileSystemType, "Default", syncronous: true);
                // Reads and requests go to the default store, so the first store opened becomes it.
                if (GetActiveFileSystem() == null) SetDefault(mfs);
                // The view is titled and keyed by the store's base path, with the mount's explorer
                // view model as its data context.
                ExecuteInUiThread(() =>
                                      _virtualFileSystemExplorerPlugin.CommunicationManager.CreateView(mfs.FileSystem.BasePath,
                                                                                                       new View.ExplorerView {DataContext = mfs.ExplorerViewModel},
                                                                                                       _virtualFileSystemExplorerPlugin.Icon,
                                                                                                       mfs.FileSystem.BasePath, true));
            }, text: "Mounting file system...");
        }
    }
}
