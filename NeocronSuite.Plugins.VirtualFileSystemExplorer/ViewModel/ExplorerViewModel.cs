/*
 * Presents a mounted virtual file system as a tree of folders and files plus a list of the
 * selected folder's children, and lets the user open, extract or drag out files. Tree items carry
 * paths formed from SelectProviderExtensions.FILE_SYSTEM_PATH_STRING plus the virtual path, and
 * each operation strips that prefix before calling the file system. Refresh rebuilds the whole
 * tree on a busy action and marshals colour and collection changes to the UI thread. Opening a
 * file first offers it to other plugins through request messages and falls back to a temporary
 * file launched with its associated program. EntityHasChanged keeps the existing tree in step with
 * delete, rename, update and add events, rebuilding it only for unknown additions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NeocronSuite.Contracts;
using Neocron.Pegasus.IO.VirtualFileSystem;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.Services;
using NeocronSuite.Core;
using NeocronSuite.Core.Helpers;
using NeocronSuite.Core.EventArgs;
using uneX.Hurricane.Xaml;
using uneX.Hurricane.Xaml.Mapper.StructureToDto;
using System.Windows.Threading;
using System.Windows.Media;
using uneX.Hurricane.Xaml.EventArgs;
using System.Windows.Input;
using System.Windows;
using Neocron.Pegasus.Data.DefinitionDatabase;
using System.Windows.Forms;
using System.Diagnostics;
using NeocronSuite.Core.Messages;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Core.ViewModels;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.Settings;
using NeocronSuite.Contracts.Logging;
using NeocronSuite.Contracts.Ui;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core.SelectProvider;

namespace NeocronSuite.Plugins.VirtualFileSystemExplorer.ViewModel
{
    /// <summary>
    /// Exposes the tree in Structure and the list in ListItems. _sourceListItems keeps the
    /// unfiltered children of the current folder so that FilterListView can rebuild ListItems from
    /// it for each search.
    /// </summary>
    public class ExplorerViewModel : ManagedViewModel<ExplorerViewModel>
    {
        private readonly VirtualFileSystemExplorerPlugin _virtualFileSystemExplorerPlugin;
        private MountedFileSystem _mountedFileSystem;
        private string _currentPath;
        private string _selectedSection;
        private ObservableCollection<string> _sections;
        private TreeStructureItem _listSelectedItem;
        private TreeStructureItem _selectedItem;
        private ObservableCollection<TreeStructureItem> _listItems;
        private ObservableCollection<TreeStructureItem> _structure;
        private DefinitionService _definitionService;
        private string _fileSearch;

        public IHostCommunicationManager CommunicationManager { get; set; }
        public UiCommand SelectStandardCommand { get; set; }
        public UiCommand ChangePathCommand { get; set; }
        public UiCommand FileSelectionChangedCommand { get; set; }
        public UiCommand FileExecutionCommand { get; set; }
        public GenericUiCommand<TreeStructureItem> ExtractCommand { get; set; }
        public UiCommand ListFileExecutionCommand { get; set; }
        public GenericUiCommand<UiInputEventArgs> MouseDownCommand { get; set; }

        public string FileSearch
        {
            get => _fileSearch;
            set
            {
                _fileSearch = value;
                Notify("FileSearch");
            }
        }

        public TreeStructureItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                Notify("SelectedItem");
            }
        }

        public TreeStructureItem ListSelectedItem
        {
            get => _listSelectedItem;
            set
            {
                _listSelectedItem = value;
                Notify("ListSelectedItem");
            }
        }

        public string CurrentPath
        {
            get => _currentPath;
            set
            {
                _currentPath = value;
                Notify("CurrentPath");
            }
        }

        public string SelectedSection
        {
            get => _selectedSection;
            set
            {
                _selectedSection = value;
                Notify("SelectedSection");
            }
        }

        public ObservableCollection<string> Sections
        {
            get => _sections;
            set
            {
                _sections = value;
                Notify("Sections");
            }
        }

        public ObservableCollection<TreeStructureItem> ListItems
        {
            get => _listItems;
            set
            {
                _listItems = value;
                Notify("ListItems");
            }
        }

        public ObservableCollection<TreeStructureItem> Structure
        {
            get => _structure;
            set
            {
                _structure = value;
                Notify("Structure");
            }
        }

        /// <summary>
        /// Holds the full child set of the folder last shown in the list. It is replaced on each
        /// folder change, so filtering never narrows an already filtered list.
        /// </summary>
        private ObservableCollection<TreeStructureItem> _sourceListItems = new ObservableCollection<TreeStructureItem>();

        /// <summary>
        /// Order matters here. MountedFileSystem must be set before Sections is read from its
        /// FileSystem. Structure must exist before Refresh, because Refresh's completion callback
        /// clears it and adds the new root.
        /// </summary>
        public ExplorerViewModel(MountedFileSystem mountedFileSystem, VirtualFileSystemExplorerPlugin virtualFileSystemExplorerPlugin)
        {
            _virtualFileSystemExplorerPlugin = virtualFileSystemExplorerPlugin;
            MountedFileSystem = mountedFileSystem;

            _definitionService = new DefinitionService();

            SelectStandardCommand = new UiCommand();
            SelectStandardCommand.DoAction(x => { SetDefault(); });
            ChangePathCommand = new UiCommand();
            ChangePathCommand.OnExecution += ChangePathCommand_OnExecution;
            // The first section becomes the selection, or null when the file system has none.
            // ChangePathCommand passes that selection to OpenStorage.
            Sections = new ObservableCollection<string>(mountedFileSystem.FileSystem.Sections);
            SelectedSection = Sections.FirstOrDefault();
            FileSelectionChangedCommand = new UiCommand();
            FileSelectionChangedCommand.OnExecution += FileSelectionChangedCommand_OnExecution;
            FileExecutionCommand = new UiCommand();
            FileExecutionCommand.OnExecution += FileExecutionCommand_OnExecution;
            ListFileExecutionCommand = new UiCommand();
            ListFileExecutionCommand.OnExecution += ListFileExecutionCommand_OnExecution;
            MouseDownCommand = new GenericUiCommand<UiInputEventArgs>();
            MouseDownCommand.OnExecution += MouseDownCommand_OnExecution;
            ExtractCommand = new GenericUiCommand<TreeStructureItem>();
            ExtractCommand.OnExecution += ExtractCommand_OnExecution;
            Structure = new ObservableCollection<TreeStructureItem>();

            // Runs the first tree build as soon as the commands are wired.
            Refresh();
        }

        /// <summary>
        /// Asks for a target file with a save dialog, using only the file name part of the virtual
        /// path as the default. It returns without a dialog when the item has no content or empty
        /// content. A write failure is reported in a message box instead of propagating.
        /// </summary>
        private void ExtractCommand_OnExecution(object sender, UiCommandEventArgs<TreeStructureItem> e)
        {
            if (e.Parameter == null) return;
            var data = GetFileContent(e.Parameter);
            if (data == null || data.Length == 0) return;

            var dialog = new SaveFileDialog
            {
                FileName = Path.GetFileName(e.Parameter.Path.Replace(SelectProviderExtensions.FILE_SYSTEM_PATH_STRING, string.Empty))
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    File.WriteAllBytes(dialog.FileName, data);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fileextraction", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Strips the tree prefix from the item's path and reads the raw bytes from the mounted
        /// file system.
        /// </summary>
        private byte[] GetFileContent(TreeStructureItem parameter)
        {
            if (parameter == null) return null;
            var origFilePath = parameter.Path.Replace(SelectProviderExtensions.FILE_SYSTEM_PATH_STRING, string.Empty);
            return MountedFileSystem.FileSystem.Get(origFilePath);
        }

        /// <summary>
        /// Handles a mouse press on a tree or list entry. Whatever entry was hit becomes
        /// SelectedItem first, so even a right click changes the selection.
        /// </summary>
        private void MouseDownCommand_OnExecution(object sender, UiCommandEventArgs<UiInputEventArgs> e)
        {
            if (e.Parameter == null) return;
            if (e.Parameter.DataContext != null) SelectedItem = (TreeStructureItem)e.Parameter.DataContext;
            // Only a left-button press on a leaf starts a drag. Folders, the root and other
            // buttons stop here after the selection update.
            if (e == null || e.Parameter == null || e.Parameter.DependencyObject == null || ((MouseButtonEventArgs)e.Parameter.RelayedEventArgs).ChangedButton != MouseButton.Left || SelectedItem == null || SelectedItem.Type != StructureType.Leaf) return;
            var origFilePath = SelectedItem.Path.Replace(SelectProviderExtensions.FILE_SYSTEM_PATH_STRING, string.Empty);

            var data = MountedFileSystem.FileSystem.Get(origFilePath);
            if (data == null || data.Length == 0) return;

            // The file is written to the temp folder under its bare file name, because Explorer
            // drag targets need a real file. Two virtual files with the same name share the same
            // temp path. The file is not removed after the drop.
            var targetPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(origFilePath));
            File.WriteAllBytes(targetPath, data);

            DragDrop.DoDragDrop(e.Parameter.DependencyObject, new System.Windows.DataObject(System.Windows.DataFormats.FileDrop, new[] { targetPath }), System.Windows.DragDropEffects.Move);
        }

        /// <summary>
        /// Rebuilds the tree from the full file list. It collects prefixed paths and a path-to-type
        /// lookup on a busy action, then hands the paths to FileStructureToDtoMapper. The mapper
        /// calls back once per created item and once when finished.
        /// </summary>
        private void Refresh()
        {
            var lines = new List<string>();
            // Resets the path box to the base path of the current file system, including after
            // ChangePathCommand opens a new one.
            CurrentPath = MountedFileSystem.FileSystem.BasePath;

            DoBusyAction(() =>
            {
                // The icon is loaded once and shared by every created item.
                var fileIcon = ImageSourceHelper.GetResourceImage("Assets/Images/file_empty_32.png");

                IEnumerable<VirtualFileInformation> files = MountedFileSystem.FileSystem.GetFileList();

                var count = 0;
                PopupMessage("Gathering information...");
                var lookup = new Dictionary<string, VirtualFileSystemEntityType>();
                foreach (var file in files)
                {
                    count++;
                    var filePath = file.FilePath;
                    // A leading dot is dropped before prefixing. For example, "./a.dat" becomes
                    // "/a.dat", so the tree path is the prefix followed by "/a.dat".
                    if (filePath.StartsWith("."))
                    { filePath = filePath.Substring(1, filePath.Length - 1); }
                    var path = SelectProviderExtensions.FILE_SYSTEM_PATH_STRING + filePath;

                    try
                    {
                        // When the same path appears twice, the first entry's type is kept, and
                        // both copies still go into lines.
                        if (!lookup.TryGetValue(path, out var existingType))
                        {
                            lookup.Add(path, file.Type);
                        }
                    }
                    catch (Exception dex)
                    {
                        Console.WriteLine(dex);
                        throw;
                    }
                    lines.Add(path);
                }

                PopupMessage("Building tree...");
                // The root is built off the UI thread, but its icon is set on the dispatcher
                // because the image source belongs to the UI. A failure there only leaves the root
                // without an icon.
                var rootItem = new TreeStructureRootItem { IsExpanded = true };
                
                ExecuteInUiThread(() =>
               {
                   try
                   {
                       rootItem.Icon = ImageSourceHelper.GetResourceImage("Assets/Images/Vfs.png");
                   }
                   catch (Exception e)
                   {
                       Console.WriteLine(e);
                   }
               }, DispatcherPriority.Background);
                
                
                
                // count tracks items created for the progress value. counter throttles updates: it
                // is reset after passing 100, so the progress bar moves once every 101 items.
                count = 0;
                var counter = 0;
                var max = lines.Count;
                var builder = new FileStructureToDtoMapper();
                builder.Create(lines, item =>
                {
                    try
                    {
                        item.Icon = fileIcon;
                        count++;
                        counter++;

                        // Items without a path get the icon but no colour. Folders are grey. A
                        // file is coloured by its lookup type, and a file missing from the lookup
                        // keeps its default colour. Colouring is queued at SystemIdle, so it can
                        // finish after the tree is already visible.
                        if (!string.IsNullOrWhiteSpace(item.Path))
                        {
                            if (item is TreeStructureNodeItem)
                            {
                                ExecuteInUiThread(() =>
                                {
                                    item.Color = new SolidColorBrush(Colors.SlateGray);
                                }, DispatcherPriority.SystemIdle);
                            }
                            else
                            {
                                ExecuteInUiThread(() =>
                                {
                                    if (lookup.TryGetValue(item.Path, out var type))
                                    {
                                        ChooseColor(type, item);
                                    }
                                }, DispatcherPriority.SystemIdle);
                            }
                        }

                        if (counter > 100)
                        {
                            Statics.HostCommunicationManager.UpdateProgressBar(new ProgressBarSettings { Max = max, Value = count + 1, ShowProgressBar = true });
                            counter = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }

                    // The mapper uses the returned item, so the callback must hand back the same
                    // instance it received.
                    return item;
                }, rootItem, folder =>
               {
                   // The completion callback forces the bar to full. It then swaps the tree in a
                   // single UI-thread step, so the view never shows an empty root while items are
                   // still being created.
                   Statics.HostCommunicationManager.UpdateProgressBar(new ProgressBarSettings { Max = max, Value = max, ShowProgressBar = true });
                   PopupMessage("Completed.");
                   ExecuteInUiThread(() =>
                    {
                        Structure.Clear();
                        Structure.Add(rootItem);
                    }, DispatcherPriority.Background);
               });
            }, null, "Building explorer view...");
        }

        /// <summary>
        /// Maps an entity type to a brush: Data is cornflower blue, Pack is burlywood, Stream is
        /// white. Any other type leaves the item's colour unchanged.
        /// </summary>
        private static void ChooseColor(VirtualFileSystemEntityType type, TreeStructureItem item)
        {
            switch (type)
            {
                case VirtualFileSystemEntityType.Data:
                    {
                        item.Color = new SolidColorBrush(Colors.CornflowerBlue);
                        break;
                    }

                case VirtualFileSystemEntityType.Pack:
                    {
                        item.Color = new SolidColorBrush(Colors.BurlyWood);
                        break;
                    }

                case VirtualFileSystemEntityType.Stream:
                    {
                        item.Color = new SolidColorBrush(Colors.White);
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles activation of a list entry. A root or folder is opened as the new list content
        /// and becomes the tree selection, with the current search applied. A file is opened
        /// through ExecuteFile. The parameter is cast without a null check.
        /// </summary>
        private void ListFileExecutionCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            var listItemSender = (TreeStructureItem)e.Parameter;
            var origFilePath = listItemSender.Path.Replace(SelectProviderExtensions.FILE_SYSTEM_PATH_STRING, string.Empty);

            if (listItemSender is TreeStructureRootItem)
            {
                ListItems = ((TreeStructureRootItem)listItemSender).Children;
                _sourceListItems = new ObservableCollection<TreeStructureItem>(ListItems);
                SelectedItem = listItemSender;
                FilterListView();
            }
            else if (listItemSender is TreeStructureNodeItem)
            {
                ListItems = ((TreeStructureNodeItem)listItemSender).Children;
                _sourceListItems = new ObservableCollection<TreeStructureItem>(ListItems);
                SelectedItem = listItemSender;
                FilterListView();
            }
            else
            {
                ExecuteFile(origFilePath);
            }
        }

        /// <summary>
        /// Handles activation in the tree. The exact type check admits only TreeStructureLeafItem
        /// itself, so a subclass of it is ignored.
        /// </summary>
        private void FileExecutionCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            var treeSelectItem = (TreeStructureItem)e.Parameter;
            if (treeSelectItem == null) return;
            if (treeSelectItem.GetType() != typeof(TreeStructureLeafItem))
                return;

            var origFilePath = GetVirtualFilePathFromTreeItem(treeSelectItem);
            ExecuteFile(origFilePath);
        }

        /// <summary>
        /// Turns a tree path back into a virtual path by removing the tree prefix.
        /// </summary>
        private static string GetVirtualFilePathFromTreeItem(TreeStructureItem treeStructureItem)
        {
            return treeStructureItem.Path.Replace(SelectProviderExtensions.FILE_SYSTEM_PATH_STRING, string.Empty);
        }

        /// <summary>
        /// Opens a file in three stages on a busy action. First it applies the session token as
        /// file system credentials when a session exists. Then it asks the host to read the file.
        /// If the read is handled, it offers the bytes to any plugin through a
        /// HandleContentMessage. If no plugin takes them, the file is launched externally. An
        /// unhandled read does nothing further.
        /// </summary>
        private void ExecuteFile(string virtualFile)
        {
            DoBusyAction(() =>
            {
                if (Statics.SessionService.CurrentSession != null)
                {
                    MountedFileSystem.FileSystem.Credentials = Statics.SessionService.CurrentSession.Token.ToString();
                }

                var fileIoMessage = new FileIoMessage
                {
                    Action = IoActionType.Read,
                    FileName = virtualFile
                };
                RequestAction(fileIoMessage);
                if (fileIoMessage.State == PluginMessageTypeState.Handled)
                {
                    var data = fileIoMessage.Data;
                    var handleContentMessage = new HandleContentMessage()
                    {
                        Name = Path.GetFileName(virtualFile),
                        Source = _virtualFileSystemExplorerPlugin,
                        Content = data,
                        FileContextMessage = fileIoMessage,
                        Type = PluginMessageType.Handle,
                        VirtualFileSystemContext = MountedFileSystem.FileSystem,
                        ContentType = Path.GetFileName(virtualFile).ToLower()
                    };
                    RequestAction(handleContentMessage);
                    if (handleContentMessage.State == PluginMessageTypeState.Handled) return;
                    ExecuteFile(virtualFile, data);
                }
            }, null, "Opening...");
        }


        /// <summary>
        /// Writes the bytes to the temp folder under the bare file name and starts the program
        /// associated with it. It blocks until that process exits, then deletes the temp file.
        /// Launch errors are logged and the temp file is still removed. When Process.Start returns
        /// null, no wait happens, so the file is deleted right away.
        /// </summary>
        private static void ExecuteFile(string virtualFile, byte[] data)
        {
            var tempFilePath = Path.GetTempPath();
            var temporaryFileAbsolut = Path.Combine(tempFilePath, Path.GetFileName(virtualFile));

            File.WriteAllBytes(temporaryFileAbsolut, data);
            try
            {
                var process = Process.Start(new ProcessStartInfo(temporaryFileAbsolut) { WorkingDirectory = tempFilePath });
                process?.WaitForExit();
                process?.Dispose();
            }
            catch (Exception e)
            {
                Log($"ExplorerView::ExecuteFile - {e}",LogLevel.Error);
            }

            if (File.Exists(temporaryFileAbsolut))
                File.Delete(temporaryFileAbsolut);
        }

        public MountedFileSystem MountedFileSystem
        {
            get => _mountedFileSystem;
            set
            {
                _mountedFileSystem = value;
                Notify("MountedFileSystem");
            }
        }

        /// <summary>
        /// A selection change in the tree refreshes the list for that item's folder.
        /// </summary>
        private void FileSelectionChangedCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            UpdateFileList(e.Parameter as TreeStructureItem);
        }

        /// <summary>
        /// A selected file shows the contents of its parent, so the list always shows a folder.
        /// That parent may itself be the root. A null selection leaves the list unchanged.
        /// </summary>
        private void UpdateFileList(TreeStructureItem structureItem)
        {
            if (structureItem == null) return;

            var item = structureItem;

            if (item is TreeStructureLeafItem)
            {
                item = ((TreeStructureLeafItem)item).Parent;
            }

            if (item is TreeStructureNodeItem)
            {
                ListItems = ((TreeStructureNodeItem)item).Children;
                _sourceListItems = new ObservableCollection<TreeStructureItem>(ListItems);
                FilterListView();
                return;
            }

            if (item is TreeStructureRootItem)
            {
                ListItems = ((TreeStructureRootItem)item).Children;
                _sourceListItems = new ObservableCollection<TreeStructureItem>(ListItems);
                FilterListView();
            }
        }

        /// <summary>
        /// Replaces ListItems with the entries from _sourceListItems whose name contains
        /// FileSearch, ignoring case. For example, "ini" matches "Config.INI". An empty or
        /// whitespace search leaves ListItems as the folder's full child collection, and entries
        /// without a name are always dropped while filtering. Any exception leaves the list as it
        /// was.
        /// </summary>
        private void FilterListView()
        {
            try
            {
                if (_sourceListItems == null || !_sourceListItems.Any()) return;

                if (string.IsNullOrWhiteSpace(FileSearch))
                    return;

                ListItems = new ObservableCollection<TreeStructureItem>(_sourceListItems?.Where(x=> !string.IsNullOrEmpty(x?.Name) && x.Name.ToLower().Contains(FileSearch.ToLower())));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reopens storage at the typed path. It first marks the current mount as default when that
        /// path equals the configured StandardPath, ignoring case. Then it replaces
        /// MountedFileSystem with the new storage for the selected section and rebuilds the tree.
        /// </summary>
        private void ChangePathCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            if (string.IsNullOrWhiteSpace(CurrentPath)) return;

            var settings = SettingsManager.GetSettings<VirtualFileSystemSettings>();
            MountedFileSystem.IsDefault = string.Equals(settings.StandardPath, CurrentPath, StringComparison.CurrentCultureIgnoreCase);

            Statics.DoBusyAction(() =>
            {
                MountedFileSystem = _mountedFileSystem.Service.OpenStorage(CurrentPath, SelectedSection);
                MountedFileSystem.FileSystem = MountedFileSystem.FileSystem;
                Refresh();
            }, null, "Working...");
        }

        /// <summary>
        /// Delegates to the mount's service to record the current mount as the default.
        /// </summary>
        public void SetDefault()
        {
            MountedFileSystem.Service.SetDefault(MountedFileSystem);
        }

        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {

        }
        
        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {

        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {

        }

        /// <summary>
        /// Re-shows the list for the current SelectedItem, for example after the tree or search
        /// text changed.
        /// </summary>
        public void UpdateFileList()
        {
            UpdateFileList(SelectedItem);
        }



        /// <summary>
        /// Applies a file system change event to the existing tree without rebuilding it, except
        /// for unknown additions. Lookups go through GetTreeItem, so only file entries under the
        /// first root are found. Events for paths not in the tree do nothing, except Add.
        /// </summary>
        public void EntityHasChanged(IVirtualFileSystem fileSystem, VirtualFileSystemEntityChangedEventArgs virtualFileSystemEntityChangedEventArgs)
        {
            if (virtualFileSystemEntityChangedEventArgs.Action == VirtualFileSystemEntityAction.Delete)
            {
                var path = virtualFileSystemEntityChangedEventArgs.File;
                // After a delete event, a file still present in the file system is simply
                // recoloured by its type. A file that is gone is painted red and stays in the
                // tree.
                var findItem = GetTreeItem(path, Structure?.FirstOrDefault());
                if (findItem != null)
                {
                    var entity = SynchWithVfs(fileSystem, findItem);
                    if (entity == null)
                    {
                        ExecuteInUiThread(() =>
                        {
                            findItem.Color = new SolidColorBrush(Colors.Red);
                        }, DispatcherPriority.Background);
                    }
                    return;
                }

            }
            if(virtualFileSystemEntityChangedEventArgs.Action == VirtualFileSystemEntityAction.Rename)
            {
                // A rename is located by its old path. The item is painted violet and given the
                // new name and prefixed path, so later lookups find it by the new path.
                var path = virtualFileSystemEntityChangedEventArgs.OldFile;
                var findItem = GetTreeItem(path, Structure?.FirstOrDefault());
                if (findItem == null)
                    return;
                
                ExecuteInUiThread(() =>
                {
                    findItem.Color = new SolidColorBrush(Colors.DarkViolet);
                    findItem.Name = Path.GetFileName(virtualFileSystemEntityChangedEventArgs.File);
                    findItem.Path = SelectProviderExtensions.FILE_SYSTEM_PATH_STRING + virtualFileSystemEntityChangedEventArgs.File;
                }, DispatcherPriority.Background);
                

            }
            if (virtualFileSystemEntityChangedEventArgs.Action == VirtualFileSystemEntityAction.Update)
            {
                // An update only recolours the item from the entity's current type.
                var path = virtualFileSystemEntityChangedEventArgs.File;
                var findItem = GetTreeItem(path, Structure?.FirstOrDefault());
                if (findItem == null)
                    return;

                SynchWithVfs(fileSystem, findItem);
            }
            // An added file already in the tree is recoloured. A new path triggers a full Refresh,
            // because items are never inserted into the tree in place.
            if (virtualFileSystemEntityChangedEventArgs.Action == VirtualFileSystemEntityAction.Add)
            {
                var path = virtualFileSystemEntityChangedEventArgs.File;
                var findItem = GetTreeItem(path, Structure?.FirstOrDefault());
                if (findItem != null)
                {
                    SynchWithVfs(fileSystem, findItem);
                    return;
                }
                Refresh();
            }
        }

        /// <summary>
        /// Looks up the entity for the item's virtual path. When it exists, a recolour by its type
        /// is queued on the UI thread and the entity is returned. Null means the file system no
        /// longer has it, and the item is left untouched.
        /// </summary>
        private IVirtualFileSystemEntity SynchWithVfs(IVirtualFileSystem fileSystem, TreeStructureItem findItem)
        {
            var origFilePath = findItem.Path.Replace(SelectProviderExtensions.FILE_SYSTEM_PATH_STRING, string.Empty);
            var entity = fileSystem.GetEntity(origFilePath);
            if (entity == null) return null;

            ExecuteInUiThread(() =>
            {
                ChooseColor(entity.EntityType, findItem);
            }, DispatcherPriority.Background);
            return entity;
        }

        /// <summary>
        /// Searches depth first from the given item and returns the first file entry whose virtual
        /// path equals file exactly, with case counted. Roots and folders are only descended into
        /// and never returned. A null start item yields null.
        /// </summary>
        private TreeStructureItem GetTreeItem(string file, TreeStructureItem treeStructurItem = null)
        {
            var rootItem = treeStructurItem as TreeStructureRootItem;
            var nodeItem = treeStructurItem as TreeStructureNodeItem;
            var leafItem = treeStructurItem as TreeStructureLeafItem;

            if (rootItem != null)
            {
                foreach (var child in rootItem.Children)
                {
                    var result = GetTreeItem(file, child);
                    if (result != null) return result;
                }
            }

            if (nodeItem != null)
            {
                foreach (var child in nodeItem.Children)
                {
                    var result = GetTreeItem(file, child);
                    if (result != null) return result;
                }
            }

            if (leafItem != null)
            {
                if (!string.IsNullOrWhiteSpace(leafItem.Path) && GetVirtualFilePathFromTreeItem(leafItem) == file)
                {
                    return leafItem;
                }
            }

            return null;
        }
    }
}
