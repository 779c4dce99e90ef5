// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): hands control events to bound commands.
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using uneX.Hurricane.Xaml.EventArgs;

namespace uneX.Hurricane.Xaml.Custom.Controls
{
    internal static class CommandRelay
    {
        /// <summary>
        /// Registers an <see cref="ICommand"/> dependency property named <paramref name="name"/> on <typeparamref name="TOwner"/>.
        /// </summary>
        public static DependencyProperty Register<TOwner>(string name) => DependencyProperty.Register(name, typeof(ICommand), typeof(TOwner));

        public static void Execute(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        /// <summary>
        /// Wraps a mouse event with the item container of type <typeparamref name="TContainer"/> it hit and that item's data.
        /// </summary>
        public static UiInputEventArgs Input<TContainer>(MouseButtonEventArgs e) where TContainer : FrameworkElement
        {
            var element = e.OriginalSource as DependencyObject;
            while (element != null && !(element is TContainer))
            {
                element = element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            var container = element as TContainer;
            return new UiInputEventArgs { DataContext = container?.DataContext, DependencyObject = container, RelayedEventArgs = e };
        }
    }
}
