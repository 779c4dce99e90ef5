// Stand-in for the game data library Neocron.Pegasus (not to be had): the Genesis3D bitmap (.gebmp).
using System;
using System.Drawing.Imaging;
using System.IO;

namespace Neocron.Pegasus.Media.Imaging.Bitmaps
{
    /// <summary>
    /// The uncompressed single-mip subset of the Genesis3D bitmap that the actor viewer's ModelMaterial reads:
    /// "GeBm", 0x40, flags 0, pixel format (9 = 24-bit RGB, 17 = 32-bit ARGB stored B,G,R,A), mip byte 0,
    /// Int16 width and height, then the mip record: level byte 0 and the pixel rows top-down.
    /// </summary>
    public class GenesisBitmap : EncodedBitmap
    {
        private const uint Tag = 0x6D426547;
        private const byte Rgb24 = 9, Argb32 = 17;

        /// <summary>
        /// Writes 24-bit RGB for <see cref="PixelFormat.Format24bppRgb"/> and 32-bit with alpha for <see cref="PixelFormat.Format32bppArgb"/>.
        /// </summary>
        public override byte[] Save(PixelFormat pixelFormat)
        {
            if (pixelFormat != PixelFormat.Format24bppRgb && pixelFormat != PixelFormat.Format32bppArgb) throw new NotSupportedException(pixelFormat.ToString());
            var rgb = pixelFormat == PixelFormat.Format24bppRgb;
            var bgra = BgraPixels.FromBitmap(Bitmap);
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Tag);
                writer.Write(new byte[] { 0x40, 0, rgb ? Rgb24 : Argb32, 0 });
                writer.Write((short)Bitmap.Width);
                writer.Write((short)Bitmap.Height);
                writer.Write((byte)0);
                for (var i = 0; i < bgra.Length; i += 4)
                {
                    if (rgb) writer.Write(new[] { bgra[i + 2], bgra[i + 1], bgra[i] });
                    else writer.Write(bgra, i, 4);
                }
                return stream.ToArray();
            }
        }

        public override void Load(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                if (reader.ReadUInt32() != Tag || reader.ReadByte() != 0x40 || reader.ReadByte() != 0) throw new InvalidDataException("Not a plain Genesis bitmap.");
                var format = reader.ReadByte();
                if (format != Rgb24 && format != Argb32) throw new NotSupportedException("Genesis pixel format " + format);
                reader.ReadByte();
                int width = reader.ReadInt16(), height = reader.ReadInt16();
                reader.ReadByte();
                var bgra = new byte[width * height * 4];
                for (var i = 0; i < bgra.Length; i += 4)
                {
                    if (format == Argb32)
                    {
                        reader.Read(bgra, i, 4);
                        continue;
                    }
                    bgra[i + 2] = reader.ReadByte();
                    bgra[i + 1] = reader.ReadByte();
                    bgra[i] = reader.ReadByte();
                    bgra[i + 3] = 255;
                }
                Bitmap = BgraPixels.ToBitmap(width, height, bgra);
            }
        }
    }
}
