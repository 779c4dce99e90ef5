// Stand-in for the game data library Neocron.Pegasus (not to be had): the base of the game's own image formats.
using System.Drawing;
using System.Drawing.Imaging;

namespace Neocron.Pegasus.Media.Imaging.Bitmaps
{
    /// <summary>
    /// A bitmap in one of the game's file formats.
    /// </summary>
    public abstract class EncodedBitmap
    {
        public Bitmap Bitmap { get; set; }

        /// <summary>
        /// Encodes <see cref="Bitmap"/> with the given pixel layout.
        /// </summary>
        public abstract byte[] Save(PixelFormat pixelFormat);

        /// <summary>
        /// Decodes file data into <see cref="Bitmap"/>.
        /// </summary>
        public abstract void Load(byte[] data);
    }
}
