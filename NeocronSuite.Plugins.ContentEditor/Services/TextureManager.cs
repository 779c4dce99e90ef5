using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.IO.VirtualFileSystem;
using Neocron.Pegasus.Media.Imaging.Bitmaps;
using Neocron.Pegasus.Media.Imaging.Contracts;
using Neocron.Pegasus.Media.Imaging.Enums;
using NeocronSuite.Plugins.ContentEditor.ViewModels;
using uneX.Hurricane;

namespace NeocronSuite.Plugins.ContentEditor.Services
{
    /// <summary>
    /// The texture list shared by every Texture Manager view: the texture settings of one file
    /// system, imported textures kept in memory until <see cref="Persist"/> writes them.
    /// </summary>
    public static class TextureManager
    {
        public static ObservableCollection<TextureViewModel> Textures { get; } = new ObservableCollection<TextureViewModel>();

        public static ObservableCollection<string> Categories { get; } = new ObservableCollection<string>();

        public static IVirtualFileSystem FileSystem { get; private set; }

        public static bool IsDirty => Textures.Any(texture => texture.IsDirty);

        /// <summary>
        /// Fills the lists from the pool's texture settings of the file system. Runs on the UI
        /// thread; the same file system or unsaved changes keep the current lists.
        /// </summary>
        public static void Load(IVirtualFileSystem fileSystem)
        {
            if (fileSystem == null || fileSystem == FileSystem || IsDirty)
                return;
            FileSystem = fileSystem;
            Textures.Clear();
            Categories.Clear();
            var settings = IoC.Get<IDefinitionPoolService>().GetEntries<TextureSetting>(fileSystem);
            if (settings == null)
                return;
            foreach (var setting in settings.OrderBy(x => x.Section).ThenBy(x => x.Identifier))
            {
                Textures.Add(new TextureViewModel(setting));
                if (!Categories.Contains(setting.Section))
                    Categories.Add(setting.Section);
            }
        }

        /// <summary>
        /// Builds a Genesis bitmap from the colour file, with the alpha file's brightness as alpha
        /// channel when one is given, and puts it on the texture of that category and identifier
        /// (a new texture setting when there is none). Returns the texture, now dirty.
        /// </summary>
        public static TextureViewModel Import(EditiedTextureSettingsViewModel settings)
        {
            var processor = IoC.Required<IImageProcessor>();
            byte[] data;
            using (var decoded = processor.Get(File.ReadAllBytes(settings.File), PegasusBitmapType.Unknown))
            using (var colour = new Bitmap(decoded))
            {
                if (!string.IsNullOrWhiteSpace(settings.AlphaFile))
                {
                    using (var alpha = processor.Get(File.ReadAllBytes(settings.AlphaFile), PegasusBitmapType.Unknown))
                    {
                        for (var x = 0; x < colour.Width && x < alpha.Width; x++)
                            for (var y = 0; y < colour.Height && y < alpha.Height; y++)
                                colour.SetPixel(x, y, Color.FromArgb((int)(alpha.GetPixel(x, y).GetBrightness() * 255), colour.GetPixel(x, y)));
                    }
                }
                data = processor.Get<GenesisBitmap>(colour).Save(PixelFormat.Format32bppArgb);
            }

            var texture = Textures.FirstOrDefault(x => x.Category == settings.Category && x.Identifier == settings.Identifier);
            if (texture == null)
            {
                var setting = new TextureSetting { Identifier = settings.Identifier, Section = settings.Category, IsActive = true };
                IoC.Get<IDefinitionPoolService>().AddEntry(setting, FileSystem);
                texture = new TextureViewModel(setting);
                Textures.Add(texture);
                if (!Categories.Contains(settings.Category))
                    Categories.Add(settings.Category);
            }
            // The data is a Genesis bitmap now, so a texture stored in another format moves to a
            // .bmp file of its own.
            if (string.IsNullOrEmpty(texture.Setting.File) || texture.FileType.ToLower() != ".bmp")
                texture.Setting.File = string.IsNullOrEmpty(texture.Setting.File)
                    ? Path.Combine("textures", settings.Category, settings.Identifier + ".bmp")
                    : Path.ChangeExtension(texture.Setting.File, ".bmp");
            if (settings.MipMapLevel.HasValue)
                texture.Setting.MipMapLevel = settings.MipMapLevel.Value;
            texture.Data = data;
            return texture;
        }

        /// <summary>
        /// Writes every dirty texture into the file system, then the texture settings.
        /// </summary>
        public static void Persist()
        {
            var dirtyTextures = Textures.Where(texture => texture.IsDirty).ToList();
            if (dirtyTextures.Count == 0)
                return;
            foreach (var texture in dirtyTextures)
            {
                FileSystem.Set(texture.Setting.File, texture.Data);
                texture.IsDirty = false;
            }
            IoC.Get<IDefinitionPoolService>().Persist(typeof(TextureSetting), FileSystem);
        }
    }
}
