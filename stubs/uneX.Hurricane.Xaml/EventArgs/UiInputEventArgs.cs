// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): an input event relayed to a command.
using System.Windows;

namespace uneX.Hurricane.Xaml.EventArgs
{
    /// <summary>
    /// The parameter of a relayed input command: the item hit, its element and the original event.
    /// </summary>
    public class UiInputEventArgs : System.EventArgs
    {
        /// <summary>
        /// The data item of the element hit, or null when no item was hit.
        /// </summary>
        public object DataContext { get; set; }

        /// <summary>
        /// The item element hit, or null when no item was hit.
        /// </summary>
        public DependencyObject DependencyObject { get; set; }

        public System.EventArgs RelayedEventArgs { get; set; }
    }
}
