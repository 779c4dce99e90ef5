namespace NeocronSuite.Plugins.ContentEditor.Views
{
    /// <summary>
    /// Shows the image of its <see cref="ViewModels.ImageViewerViewModel"/>.
    /// </summary>
    public partial class ImageViewer
    {
        public ImageViewer()
        {
            InitializeComponent();
        }
    }
}
