// Stand-in for the game data library Neocron.Pegasus (not to be had): the contract of the item icon extractor.
using System.Drawing;
using Neocron.Pegasus.IO.VirtualFileSystem;

namespace Neocron.Pegasus.Media.Services.Contracts
{
    /// <summary>
    /// Cuts the icons of items out of the game's icon sheets and keeps them until told otherwise.
    /// </summary>
    public interface IImageExtractionService
    {
        /// <summary>
        /// The file system whose items and sheets are used; setting it drops every kept icon.
        /// </summary>
        IVirtualFileSystem FileSystem { get; set; }

        /// <summary>
        /// The icon of the item with this identifier; null when the item or its sheet is missing.
        /// </summary>
        Bitmap GetImage(int identifier);

        /// <summary>
        /// Drops the kept icon of the item, so the next <see cref="GetImage"/> cuts it again from the item's current values.
        /// </summary>
        void ForceUpdate(int identifier);
    }
}
