/*
 * Mirrors the catalogue selection of the embedded TextureControl into SelectedTexture on every
 * SelectionChanged, so callers can read the choice afterwards. It is null when nothing is selected
 * or the selected item is not a TextureViewModel, and only this class sets it.
 */
using System.Windows.Controls;
using NeocronSuite.Plugins.ContentEditor.ViewModels;
using uneX.Hurricane.InterOp.WindowsAPI;
using uneX.Hurricane.Xaml.Custom.Windows;

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    public partial class TextureSelector
    {
        public TextureViewModel SelectedTexture { get; private set; }

        public TextureSelector()
        {
            InitializeComponent();
            TextureControl.TextureCatalogue.SelectionChanged += TextureCatalogue_OnSelectionChanged;
        }

        private void TextureCatalogue_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedTexture = TextureControl.TextureCatalogue.SelectedItem as TextureViewModel;
        }
    }
}
