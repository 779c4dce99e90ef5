// Stand-in for the game data library Neocron.Pegasus (not to be had): the contract of the image processor.
using System.Drawing;
using Neocron.Pegasus.Media.Imaging.Bitmaps;
using Neocron.Pegasus.Media.Imaging.Enums;

namespace Neocron.Pegasus.Media.Imaging.Contracts
{
    /// <summary>
    /// Decodes image files to bitmaps and encodes bitmaps into the game's own formats.
    /// </summary>
    public interface IImageProcessor
    {
        Bitmap Get(byte[] data, PegasusBitmapType type);

        /// <summary>
        /// Wraps the bitmap in the file format <typeparamref name="T"/>, ready to be saved.
        /// </summary>
        T Get<T>(Bitmap bitmap) where T : EncodedBitmap, new();
    }
}
