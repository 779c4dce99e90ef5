// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): a tree view that relays its events to commands.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace uneX.Hurricane.Xaml.Custom.Controls
{
    /// <summary>
    /// A <see cref="TreeView"/> executing <see cref="SelectionChangedCommand"/> with the newly selected item,
    /// <see cref="MouseDoubleClickCommand"/> with the selected item and <see cref="MouseDownCommand"/> with a
    /// <see cref="EventArgs.UiInputEventArgs"/> for the item pressed.
    /// </summary>
    public class UxTreeView : TreeView
    {
        public static readonly DependencyProperty SelectionChangedCommandProperty = CommandRelay.Register<UxTreeView>(nameof(SelectionChangedCommand));
        public static readonly DependencyProperty MouseDoubleClickCommandProperty = CommandRelay.Register<UxTreeView>(nameof(MouseDoubleClickCommand));
        public static readonly DependencyProperty MouseDownCommandProperty = CommandRelay.Register<UxTreeView>(nameof(MouseDownCommand));

        public ICommand SelectionChangedCommand
        {
            get => (ICommand)GetValue(SelectionChangedCommandProperty);
            set => SetValue(SelectionChangedCommandProperty, value);
        }

        public ICommand MouseDoubleClickCommand
        {
            get => (ICommand)GetValue(MouseDoubleClickCommandProperty);
            set => SetValue(MouseDoubleClickCommandProperty, value);
        }

        public ICommand MouseDownCommand
        {
            get => (ICommand)GetValue(MouseDownCommandProperty);
            set => SetValue(MouseDownCommandProperty, value);
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            CommandRelay.Execute(SelectionChangedCommand, e.NewValue);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            CommandRelay.Execute(MouseDoubleClickCommand, SelectedItem);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            CommandRelay.Execute(MouseDownCommand, CommandRelay.Input<TreeViewItem>(e));
        }
    }
}
