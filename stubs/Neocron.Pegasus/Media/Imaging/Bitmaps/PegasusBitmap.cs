// Stand-in for the game data library Neocron.Pegasus (not to be had): the Pegasus bitmap (.pgbm), a plain format of this stand-in.
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Neocron.Pegasus.Media.Imaging.Bitmaps
{
    /// <summary>
    /// "PGBM", Int32 width and height, then 32-bit BGRA pixel rows top-down.
    /// </summary>
    public class PegasusBitmap : EncodedBitmap
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("PGBM");

        /// <summary>
        /// Writes 32-bit pixels; <see cref="PixelFormat.Format32bppArgb"/> is the only layout.
        /// </summary>
        public override byte[] Save(PixelFormat pixelFormat)
        {
            if (pixelFormat != PixelFormat.Format32bppArgb) throw new NotSupportedException(pixelFormat.ToString());
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Magic);
                writer.Write(Bitmap.Width);
                writer.Write(Bitmap.Height);
                writer.Write(BgraPixels.FromBitmap(Bitmap));
                return stream.ToArray();
            }
        }

        public override void Load(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "PGBM") throw new InvalidDataException("Not a Pegasus bitmap.");
                int width = reader.ReadInt32(), height = reader.ReadInt32();
                Bitmap = BgraPixels.ToBitmap(width, height, reader.ReadBytes(width * height * 4));
            }
        }
    }
}
