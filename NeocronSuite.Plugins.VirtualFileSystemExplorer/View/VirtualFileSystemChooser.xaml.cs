/*
 * Lets the user pick where a virtual file system comes from: a local folder through a folder
 * browser, or a backend address typed into an input box prefilled from the saved settings. Each
 * handler records the chosen type and path in public properties and closes the window, so a caller
 * reads them once the window has shut.
 */
using System.Windows;
using System.Windows.Forms;
using uneX.Hurricane.Xaml.Custom.Windows;
using Neocron.Pegasus.IO.VirtualFileSystem;
using Microsoft.VisualBasic;

namespace NeocronSuite.Plugins.VirtualFileSystemExplorer.View
{
    /// <summary>
    /// Interaction logic for VirtualFileSystemChooser.xaml
    /// </summary>
    public partial class VirtualFileSystemChooser
    {
        public VirtualFileSystemChooser()
        {
            InitializeComponent();
        }

        public VirtualSystemType VirtualFileSystemType { get; set; }

        public string VirtualFileSystemPath { get; set; }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            var result = dlg.ShowDialog();
            // Abort or Cancel closes the window without touching either property, so the caller
            // sees whatever values they held before.
            if (result == System.Windows.Forms.DialogResult.Abort || result == System.Windows.Forms.DialogResult.Cancel)
            {
                this.Close();
                return;
            }

            this.VirtualFileSystemType = VirtualSystemType.Local;
            this.VirtualFileSystemPath = dlg.SelectedPath;
            this.Close();
        }

        private void ButtonBase_OnClickWeb(object sender, RoutedEventArgs e)
        {
            // The type becomes Remote before the input box is shown, so it is set whether or not
            // the user enters an address.
            this.VirtualFileSystemType = VirtualSystemType.Remote;
            this.VirtualFileSystemPath = Interaction.InputBox("Enter web address (backend)", "Open Online Storage", Core.Helpers.SettingsManager.GetSettings<Settings.VirtualFileSystemSettings>().OnlineStorageAddress);
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
