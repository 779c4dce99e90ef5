/*
 * View model that holds the pieces of one opened virtual file system: the file system itself, its
 * dock pane and its explorer view model, all assigned from outside through settable properties.
 */
using Microsoft.Win32;
using NeocronSuite.Contracts.ViewModels;
using NeocronSuite.Core;
using NeocronSuite.Core.ViewModels;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.Services;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.View;
using Neocron.Pegasus.IO.VirtualFileSystem;
using uneX.Hurricane.Xaml;
using NeocronSuite.Core.EventArgs;

namespace NeocronSuite.Plugins.VirtualFileSystemExplorer.ViewModel
{
    public class VirtualFileSystemViewModel : ManagedViewModel<VirtualFileSystemViewModel>
    {
        public VirtualFileSystemViewModel()
        {
            
        }

        /// <summary>
        /// No setter checks its value, so any of these three may be null until the code that
        /// creates this object fills them in.
        /// </summary>
        public IVirtualFileSystem VirtualFileSystem { get; set; }

        public DockManagerPaneViewModel Pane { get; set; }

        public ExplorerViewModel ExplorerViewModel { get; set; }

        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
        }

        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
        }
    }
}
