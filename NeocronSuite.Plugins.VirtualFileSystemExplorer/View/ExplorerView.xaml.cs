/*
 * Code-behind for a WPF user control that asks its ExplorerViewModel data context to refresh the
 * file list each time a text box's text changes.
 */
using System.Windows.Controls;
using NeocronSuite.Plugins.VirtualFileSystemExplorer.ViewModel;

namespace NeocronSuite.Plugins.VirtualFileSystemExplorer.View
{
    /// <summary>
    ///     Interaction logic for ExplorerView.xaml
    /// </summary>
    public partial class ExplorerView : UserControl
    {
        public ExplorerView()
        {
            InitializeComponent();
        }

        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var context = DataContext as ExplorerViewModel;
            // Changes are ignored while the DataContext is unset or not an ExplorerViewModel.
            if (context == null) return;
            context.UpdateFileList();
        }
    }
}
