/*
 * Plugs the membership view into the host application. Start builds a MainViewModel and wraps it
 * as the DataContext of a MemberShipOverView. It then hands that view to the host's
 * CommunicationManager through CreateView and calls GeneralTab. The host must assign
 * CommunicationManager before calling Start, because Start dereferences it. Start is the only
 * member here that calls into the host.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Windows.Controls.Ribbon;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.ViewModels;
using NeocronSuite.Plugins.MemberShip.View;
using NeocronSuite.Plugins.MemberShip.ViewModel;
using uneX.Hurricane.Xaml;
using Xceed.Wpf.AvalonDock;

namespace NeocronSuite.Plugins.MemberShip
{
    public class MembershipPlugin : INeocronSuitePlugin
    {
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public Version Version { get; private set; }
        public ImageSource Icon { get; private set; }

        public Ribbon RibbonBar { get; set; }

        public DockingManager DockManager { get; set; }

        #region memberfields
        private DockManagerPaneViewModel _paneViewModel;
        private MainViewModel _mainViewModel;
        #endregion

        #region contractmembers

        public IHostCommunicationManager CommunicationManager { get; set; }

        public bool SupressStandardUiCreation { get; set; }
        #endregion

        #region constructor

        /// <summary>
        /// Fills the identity properties once; Version is read from this assembly's metadata, so it
        /// follows the assembly's build version.
        /// </summary>
        public MembershipPlugin()
        {
            Name = "MemberShip Plugin";
            DisplayName = "Membership Service";
            Version = GetType().Assembly.GetName().Version;
            Icon = ImageSourceHelper.GetResourceImage("/Assets/Icons/user_40.png");
            // Set to true here; this plugin creates its own view in Start.
            SupressStandardUiCreation = true;
        }
        #endregion

        public void Start()
        {
            _mainViewModel = new MainViewModel();
            // The same MainViewModel instance becomes the view's DataContext, so its
            // MemberShipDetails notifications reach this view; the pane view model CreateView
            // returns is kept in _paneViewModel.
            _paneViewModel = CommunicationManager.CreateView("Membership information", new MemberShipOverView() { DataContext = _mainViewModel }, Icon, string.Empty, false);
            CommunicationManager.GeneralTab();
        }

        public void Stop()
        {
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void HandlePluginMessage(INeocronSuitePluginMessage pluginMessage)
        {
        }

        public CanHandleRequestResult CanHandleMessage(INeocronSuitePluginMessage pluginMessage)
        {
            return null;
        }

        public void SaveNow()
        {
        }
    }
}
