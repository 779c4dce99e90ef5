using System.Drawing;
using System.Windows.Media;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    /// <summary>
    /// Holds the picture that the image viewer shows, decoded by the image processor.
    /// </summary>
    public class ImageViewerViewModel : ViewModel<ImageViewerViewModel>
    {
        private ImageSource _image;

        public ImageSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                Notify(nameof(Image));
            }
        }

        /// <summary>
        /// Shows the decoded bitmap; a null bitmap clears the view.
        /// </summary>
        public void Show(Bitmap image)
        {
            Image = ImageSourceHelper.ConvertFromGdiBitmap(image);
        }
    }
}
