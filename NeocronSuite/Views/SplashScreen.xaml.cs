using System.Windows;

// ReSharper disable once CheckNamespace
namespace NeocronSuite.Views
{
    /// <summary>
    /// Shown while the suite starts: the version, the icon of each plugin loaded and the current step.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
