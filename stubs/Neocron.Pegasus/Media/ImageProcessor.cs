// Stand-in for the game data library Neocron.Pegasus (not to be had): the image processor.
using System.Drawing;
using System.IO;
using System.Text;
using Neocron.Pegasus.Media.DirectDrawSurface;
using Neocron.Pegasus.Media.Imaging.Bitmaps;
using Neocron.Pegasus.Media.Imaging.Contracts;
using Neocron.Pegasus.Media.Imaging.Enums;
using uneX.Hurricane.Attributes;

namespace Neocron.Pegasus.Media
{
    /// <summary>
    /// Decodes the common formats through System.Drawing and DDS, Genesis and Pegasus bitmaps with their own readers.
    /// </summary>
    [DefaultImplementationOf(Type = typeof(IImageProcessor), InstanceType = InstanceType.SingletonInstance)]
    public class ImageProcessor : IImageProcessor
    {
        /// <summary>
        /// Returns a 32-bit ARGB bitmap independent of <paramref name="data"/>; Unknown picks the format from the file's magic.
        /// </summary>
        public Bitmap Get(byte[] data, PegasusBitmapType type)
        {
            if (type == PegasusBitmapType.Unknown) type = Detect(data);
            switch (type)
            {
                case PegasusBitmapType.DDS:
                    var dds = new DdsImage();
                    dds.Parse(new BinaryReader(new MemoryStream(data)));
                    return dds.GetBitmap();
                case PegasusBitmapType.GEBMP:
                    return Load<GenesisBitmap>(data);
                case PegasusBitmapType.Neocron:
                    return Load<PegasusBitmap>(data);
                default:
                    using (var stream = new MemoryStream(data))
                    using (var image = new Bitmap(stream))
                    {
                        return new Bitmap(image);
                    }
            }
        }

        public T Get<T>(Bitmap bitmap) where T : EncodedBitmap, new() => new T { Bitmap = bitmap };

        private static Bitmap Load<T>(byte[] data) where T : EncodedBitmap, new()
        {
            var encoded = new T();
            encoded.Load(data);
            return encoded.Bitmap;
        }

        private static PegasusBitmapType Detect(byte[] data)
        {
            switch (data.Length < 4 ? string.Empty : Encoding.ASCII.GetString(data, 0, 4))
            {
                case "DDS ": return PegasusBitmapType.DDS;
                case "GeBm": return PegasusBitmapType.GEBMP;
                case "PGBM": return PegasusBitmapType.Neocron;
                default: return PegasusBitmapType.BMP;
            }
        }
    }
}
