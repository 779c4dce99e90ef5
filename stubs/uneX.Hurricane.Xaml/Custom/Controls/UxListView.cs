// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): a list view that relays its events to commands.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace uneX.Hurricane.Xaml.Custom.Controls
{
    /// <summary>
    /// A <see cref="ListView"/> executing <see cref="MouseDoubleClickCommand"/> with the selected item and
    /// <see cref="MouseDownCommand"/> with a <see cref="EventArgs.UiInputEventArgs"/> for the item pressed.
    /// </summary>
    public class UxListView : ListView
    {
        public static readonly DependencyProperty MouseDoubleClickCommandProperty = CommandRelay.Register<UxListView>(nameof(MouseDoubleClickCommand));
        public static readonly DependencyProperty MouseDownCommandProperty = CommandRelay.Register<UxListView>(nameof(MouseDownCommand));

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

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // A double-click beside the items selects nothing and runs nothing.
            if (SelectedItem != null) CommandRelay.Execute(MouseDoubleClickCommand, SelectedItem);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            CommandRelay.Execute(MouseDownCommand, CommandRelay.Input<ListViewItem>(e));
        }
    }
}
