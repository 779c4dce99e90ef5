// Stand-in for the game data library Neocron.Pegasus (not to be had): the item icon extractor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.IO.VirtualFileSystem;
using Neocron.Pegasus.Media.Imaging.Contracts;
using Neocron.Pegasus.Media.Imaging.Enums;
using Neocron.Pegasus.Media.Services.Contracts;
using uneX.Hurricane;
using uneX.Hurricane.Attributes;

namespace Neocron.Pegasus.Media
{
    /// <summary>
    /// Icons of the items in the definition pool of <see cref="FileSystem"/>. Sheet n is the image file "items\icons{n}.pgbm"
    /// (any format the image processor reads), a grid of 32-pixel cells numbered row by row; an item's icon starts
    /// at cell BitmapNumber of sheet BitmapIndex and spans SizeX by SizeY cells.
    /// </summary>
    [DefaultImplementationOf(Type = typeof(IImageExtractionService), InstanceType = InstanceType.NewInstance)]
    public class ItemImageExtractionService : IImageExtractionService
    {
        private const int CellSize = 32;
        private IVirtualFileSystem _fileSystem;
        private readonly Dictionary<int, Bitmap> _sheets = new Dictionary<int, Bitmap>();
        private readonly Dictionary<int, Bitmap> _icons = new Dictionary<int, Bitmap>();

        public IVirtualFileSystem FileSystem
        {
            get { return _fileSystem; }
            set
            {
                _fileSystem = value;
                _sheets.Clear();
                _icons.Clear();
            }
        }

        public Bitmap GetImage(int identifier)
        {
            if (_icons.TryGetValue(identifier, out var icon)) return icon;
            var item = IoC.Get<IDefinitionPoolService>()?.GetEntries<Item>(_fileSystem)?.FirstOrDefault(x => x.Identifier == identifier);
            if (item == null) return null;
            if (!_sheets.TryGetValue(item.BitmapIndex, out var sheet) && (sheet = LoadSheet(item.BitmapIndex)) != null) _sheets[item.BitmapIndex] = sheet;
            if (sheet == null) return null;

            var columns = Math.Max(1, sheet.Width / CellSize);
            var area = Rectangle.Intersect(new Rectangle(item.BitmapNumber % columns * CellSize, item.BitmapNumber / columns * CellSize,
                                                         Math.Max(1, item.SizeX) * CellSize, Math.Max(1, item.SizeY) * CellSize),
                                           new Rectangle(Point.Empty, sheet.Size));
            if (area.IsEmpty) return null;
            return _icons[identifier] = sheet.Clone(area, sheet.PixelFormat);
        }

        public void ForceUpdate(int identifier)
        {
            _icons.Remove(identifier);
        }

        private Bitmap LoadSheet(int number)
        {
            var data = _fileSystem?.Get(Path.Combine("items", $"icons{number}.pgbm"));
            return data == null ? null : IoC.Required<IImageProcessor>().Get(data, PegasusBitmapType.Unknown);
        }
    }
}
