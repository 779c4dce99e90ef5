/*
 * Each editor gets its own TextureEditorViewModel. When the catalogue selection changes, the newly
 * selected TextureViewModel is passed to UpdateSelectedTexture; clearing the selection or
 * selecting another type is ignored, so the previous texture stays.
 */
using System.Windows.Controls;
using NeocronSuite.Plugins.ContentEditor.ViewModels;

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    public partial class TextureEditor : UserControl
    {
        public TextureEditor()
        {
            InitializeComponent();
            DataContext = new TextureEditorViewModel();
        }

        private void TextureCatalogue_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This cast assumes the DataContext set in the constructor has not been replaced.
            var vm = (TextureEditorViewModel)DataContext;
            var viewModel = ((ListView)sender).SelectedItem as TextureViewModel;
            if (viewModel == null)
                return;
            vm.UpdateSelectedTexture(viewModel);
        }
    }
}
