/*
 * Plugin entry point that adds the virtual file system explorer to the host suite. Start adds a
 * ribbon button and builds the VirtualFileSystemService inside a busy action. If that service then
 * reports an active file system, Start opens an explorer view for it on the UI thread. Other
 * plugins reach the active file system through messages: CanHandleMessage returns a non-null
 * result for the message types accepted here, and HandlePluginMessage fills in the answer and sets
 * its state to Done or Failed. Stop, Show, Hide and SaveNow do nothing.
 */
using System;
using System.Windows.Media;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Core;
using NeocronSuite.Core.Messages;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.Services;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.View;
using Xceed.Wpf.AvalonDock;
using PluginEnums = NeocronSuite.Contracts.PluginEnums;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.VirtualFileSystemExplorer
{
    public class VirtualFileSystemExplorerPlugin : INeocronSuitePlugin
    {
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public Version Version { get; private set; }
        public ImageSource Icon { get; private set; }
        public IHostCommunicationManager CommunicationManager { get; set; }
        public DockingManager DockManager { get; set; }
        public bool SupressStandardUiCreation { get; set; }

        public VirtualFileSystemExplorerPlugin()
        {
            Name = "Virtual Filesystem Explorer";
            DisplayName = "Virtual Filesystem Explorer";
            Version = this.GetType().Assembly.GetName().Version;
            Icon = ImageSourceHelper.GetResourceImage("/Assets/Icons/Neocron_Vfs.png");
            SupressStandardUiCreation = true;
        }

        public void Start()
        {
            // The button only forwards to OpenNewExplorer, which guards against a click that
            // arrives before the service below has been assigned.
            this.CommunicationManager.CreateRibbonButton(this.CommunicationManager.GeneralTab(), "Open Virtual Filesystem", ImageSourceHelper.GetResourceImage("/Assets/Icons/ncvfs.png"), x => OpenNewExplorer());
            // The second callback reads the service that the first one assigns, so it depends on
            // running after the first completes.
            Statics.DoBusyAction(() =>
            {
                this.VirtualFileSystemService = new VirtualFileSystemService(this);
            }, () =>
            {
                var defaultFileSystem = VirtualFileSystemService.GetActiveFileSystem();
                // With no active file system, no view opens at startup, and the ribbon button
                // remains the way to open one.
                if (defaultFileSystem == null)
                    return;

                // ExplorerView is a WPF control and must be created on the UI thread, so view
                // creation is wrapped to run there.
                Statics.ExecuteInUiThread(() =>
                {
                    this.CommunicationManager.CreateView(defaultFileSystem.FileSystem.BasePath, new ExplorerView { DataContext = defaultFileSystem.ExplorerViewModel }, this.Icon, defaultFileSystem.FileSystem.BasePath);
                });
            }, "Initializing virtual filesystem...");
        }

        private void OpenNewExplorer()
        {
            if (VirtualFileSystemService != null)
                VirtualFileSystemService.OpenNewExplorer();
        }

        public void Stop() { }
        public void Show() { }
        public void Hide() { }

        public VirtualFileSystemService VirtualFileSystemService { get; set; }

        public void HandlePluginMessage(INeocronSuitePluginMessage pluginMessage)
        {
            // If the service is missing or has no active file system, the message is returned
            // untouched and its State is left as it was.
            var vfs = VirtualFileSystemService?.GetActiveFileSystem();
            if (vfs == null)
                return;

            switch (pluginMessage.Type)
            {
                case PluginEnums.PluginMessageType.GetFileList:
                    // The cast relies on Type matching the concrete message class; a mismatch
                    // throws InvalidCastException.
                    FileListMessage flm = (FileListMessage)pluginMessage;
                    flm.List = vfs.FileSystem.GetFileList();
                    flm.State = PluginEnums.PluginMessageTypeState.Done;
                    break;
                case PluginEnums.PluginMessageType.FileIo:
                    FileIoMessage fiom = (FileIoMessage)pluginMessage;
                    switch (fiom.Action)
                    {
                        case IoActionType.Read:
                            fiom.Data = vfs.FileSystem.Get(fiom.FileName);
                            // A null from Get marks the read Failed, so callers check State rather
                            // than Data.
                            fiom.State = fiom.Data == null ? PluginEnums.PluginMessageTypeState.Failed : PluginEnums.PluginMessageTypeState.Done;
                            break;
                        case IoActionType.Save:
                            // Saving null data writes nothing and reports Failed; any other
                            // IoActionType falls through with State unchanged.
                            if(fiom.Data != null)
                            {
                                vfs.FileSystem.Set(fiom.FileName, fiom.Data);
                                fiom.State = PluginEnums.PluginMessageTypeState.Done;
                                break;
                            }
                            fiom.State = PluginEnums.PluginMessageTypeState.Failed;
                            break;
                    }
                    break;
                case PluginEnums.PluginMessageType.GetActiveVfs:
                    GetActiveVfsMessage gavm = (GetActiveVfsMessage)pluginMessage;
                    gavm.VirtualFileSystem = vfs.FileSystem;
                    gavm.State = gavm.VirtualFileSystem == null ? PluginEnums.PluginMessageTypeState.Failed : PluginEnums.PluginMessageTypeState.Done;
                    break;
            }
        }

        public CanHandleRequestResult CanHandleMessage(INeocronSuitePluginMessage pluginMessage)
        {
            // A null result means the plugin declines the message, and any type not listed below
            // stays null.
            CanHandleRequestResult result = null;
            switch (pluginMessage.Type)
            {
                case PluginEnums.PluginMessageType.GetFileList:
                    result = new CanHandleRequestResult();
                    break;
                case PluginEnums.PluginMessageType.FileIo:
                    FileIoMessage fileIomessage = pluginMessage as FileIoMessage;
                    // File names containing a colon are declined, so a rooted path such as
                    // C:\data\a.dat is left for others, while a relative name such as data\a.dat
                    // is accepted here.
                    if (fileIomessage != null && !fileIomessage.FileName.Contains(":"))
                    {
                        result = new CanHandleRequestResult();
                    }
                    break;
                case PluginEnums.PluginMessageType.GetActiveVfs:
                    result = new CanHandleRequestResult();
                    break;
            }
            return result;
        }

        public void SaveNow()
        {
            
        }
    }
}
