// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): the palette of the suite's windows.
using System.Windows;
using System.Windows.Media;

namespace uneX.Hurricane.Xaml.Assets.Styles
{
    public static class CiColors
    {
        /// <summary>
        /// Background of containers such as the status bar.
        /// </summary>
        public static Brush ContainerBackground => SystemColors.ControlBrush;
    }
}
