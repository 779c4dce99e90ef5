/*
 * Holds the settings of one edited texture for data binding: its identifier, file, alpha file,
 * optional mip map level and category, plus the list of categories to choose from. Each setter
 * stores its value and raises a change notification under the property's name.
 */
using System.Collections.ObjectModel;
using uneX.Hurricane.Xaml;
using NeocronSuite.Plugins.ContentEditor.Services;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public class EditiedTextureSettingsViewModel : ViewModel<EditiedTextureSettingsViewModel>
    {
        private ObservableCollection<string> _categories;
        private int _identifier;
        /// <summary>
        /// Nullable, so a texture can carry no mip map level at all.
        /// </summary>
        private int? _mipMapLevel;
        private string _alphaFile;
        private string _file;
        private string _category;

        public ObservableCollection<string> Categories
        {
            get { return _categories; }
            set
            {
                _categories = value;
                Notify("Categories");
            }
        }

        public int Identifier
        {
            get { return _identifier; }
            set
            {
                _identifier = value;
                Notify("Identifier");
            }
        }

        public int? MipMapLevel
        {
            get { return _mipMapLevel; }
            set
            {
                _mipMapLevel = value;
                Notify("MipMapLevel");
            }
        }

        public string AlphaFile
        {
            get { return _alphaFile; }
            set
            {
                _alphaFile = value;
                Notify("AlphaFile");
            }
        }

        public string File
        {
            get { return _file; }
            set
            {
                _file = value;
                Notify("File");
            }
        }

        public string Category
        {
            get { return _category; }
            set
            {
                _category = value;
                Notify("Category");
            }
        }

        public EditiedTextureSettingsViewModel()
        {
            // The choice list is read from TextureManager.Categories once, when the view model is
            // created, while the selected Category starts out null.
            Categories = TextureManager.Categories;
        }
    }
}
