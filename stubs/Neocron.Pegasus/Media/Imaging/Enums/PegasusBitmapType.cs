// Stand-in for the game data library Neocron.Pegasus (not to be had): the image formats the image processor reads.
namespace Neocron.Pegasus.Media.Imaging.Enums
{
    /// <summary>
    /// Format of image data; BMP stands for every format System.Drawing reads (BMP, PNG, GIF, JPEG, TIFF), Unknown is told from the data.
    /// </summary>
    public enum PegasusBitmapType
    {
        Unknown,
        BMP,
        DDS,
        GEBMP,
        Neocron
    }
}
