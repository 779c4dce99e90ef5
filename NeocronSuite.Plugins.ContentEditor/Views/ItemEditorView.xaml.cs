/*
 * Code-behind for the item editor view: it creates its own ItemEditorViewModel as DataContext and
 * keeps the list scrolled to the selected item.
 */
using System.Windows.Controls;
using NeocronSuite.Plugins.ContentEditor.ViewModels;

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    /// <summary>
    /// Interaction logic for ItemEditorView.xaml
    /// </summary>
    public partial class ItemEditorView : UserControl
    {
        private readonly ItemEditorViewModel _itemEditorViewModel;

        public ItemEditorView()
        {
            InitializeComponent();
            _itemEditorViewModel = new ItemEditorViewModel();
            DataContext = _itemEditorViewModel;
        }

        /// <summary>
        /// Scrolls to the view model's SelectedItem; the "as" cast makes this do nothing if the
        /// sender isn't a ListView.
        /// </summary>
        private void ItemList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as ListView)?.ScrollIntoView(_itemEditorViewModel.SelectedItem);
        }
    }
}
