using System.IO;
using System.Windows.Media;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Media.Imaging.Contracts;
using Neocron.Pegasus.Media.Imaging.Enums;
using NeocronSuite.Plugins.ContentEditor.Services;
using uneX.Hurricane;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    /// <summary>
    /// One texture of the <see cref="TextureManager"/>: its setting, the image read from the file
    /// system (or imported and not yet written) and whether it needs saving.
    /// </summary>
    public class TextureViewModel : ViewModel<TextureViewModel>
    {
        private byte[] _data;
        private bool _isDirty;
        private ImageSource _image;

        public TextureViewModel(TextureSetting setting)
        {
            Setting = setting;
        }

        public TextureSetting Setting { get; }

        public int Identifier => Setting.Identifier;

        public string Category => Setting.Section;

        public string Name => Path.GetFileName(Setting.File);

        /// <summary>
        /// The file ending, for <see cref="Converter.FileTypeToImageConverter"/>.
        /// </summary>
        public string FileType => Path.GetExtension(Setting.File ?? string.Empty);

        /// <summary>
        /// The image bytes; read from the file system on first use. Setting them marks the texture
        /// dirty and renews the image.
        /// </summary>
        public byte[] Data
        {
            get { return _data ?? (_data = TextureManager.FileSystem?.Get(Setting.File)); }
            set
            {
                _data = value;
                _image = null;
                IsDirty = true;
                Notify("Data");
                Notify("Image");
                Notify("Name");
                Notify("FileType");
            }
        }

        /// <summary>
        /// Decoded on first use; null when the file is missing.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                if (_image == null && Data != null)
                {
                    using (var bitmap = IoC.Required<IImageProcessor>().Get(Data, FileType.ToLower() == ".dds" ? PegasusBitmapType.DDS : PegasusBitmapType.Unknown))
                    {
                        _image = ImageSourceHelper.ConvertFromGdiBitmap(bitmap);
                    }
                }
                return _image;
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                _isDirty = value;
                Notify("IsDirty");
            }
        }
    }
}
