// Stand-in for the docking library Xceed.Wpf.AvalonDock (not served here): the docking control, showing its documents as tabs.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// Shows the items of <see cref="DocumentsSource"/> as tabs (header <c>Title</c> with a close
    /// button when <c>CanClose</c>, body <c>Content</c>) and keeps a <see cref="LayoutDocument"/> for
    /// each in <see cref="Layout"/>; an item inserted with <c>IsActive</c> becomes <see cref="ActiveContent"/>.
    /// </summary>
    [ContentProperty(nameof(Layout))]
    public class DockingManager : ContentControl
    {
        public static readonly DependencyProperty DocumentsSourceProperty = DependencyProperty.Register(
            nameof(DocumentsSource), typeof(IEnumerable), typeof(DockingManager),
            new PropertyMetadata(null, (d, e) => ((DockingManager)d).OnDocumentsSourceChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register(
            nameof(ActiveContent), typeof(object), typeof(DockingManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private LayoutRoot _layout;

        public DockingManager()
        {
            var body = new FrameworkElementFactory(typeof(ContentPresenter));
            body.SetBinding(ContentPresenter.ContentProperty, new Binding("Content"));
            var header = new FrameworkElementFactory(typeof(StackPanel));
            header.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetBinding(TextBlock.TextProperty, new Binding("Title"));
            header.AppendChild(title);
            var close = new FrameworkElementFactory(typeof(Button));
            close.SetValue(ContentControl.ContentProperty, "x");
            close.SetValue(MarginProperty, new Thickness(6, 0, 0, 0));
            close.SetBinding(VisibilityProperty, new Binding("CanClose") { Converter = new BooleanToVisibilityConverter(), FallbackValue = Visibility.Collapsed });
            close.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnCloseClick));
            header.AppendChild(close);
            var tabs = new TabControl { ItemTemplate = new DataTemplate { VisualTree = header }, ContentTemplate = new DataTemplate { VisualTree = body } };
            tabs.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(DocumentsSource)) { Source = this });
            tabs.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(ActiveContent)) { Source = this, Mode = BindingMode.TwoWay });
            Content = tabs;
            Layout = new LayoutRoot { Children = { new LayoutPanel { Children = { new LayoutDocumentPane() } } } };
        }

        public IEnumerable DocumentsSource
        {
            get { return (IEnumerable)GetValue(DocumentsSourceProperty); }
            set { SetValue(DocumentsSourceProperty, value); }
        }

        /// <summary>
        /// The item of <see cref="DocumentsSource"/> whose tab is selected.
        /// </summary>
        public object ActiveContent
        {
            get { return GetValue(ActiveContentProperty); }
            set { SetValue(ActiveContentProperty, value); }
        }

        public ILayoutUpdateStrategy LayoutUpdateStrategy { get; set; }

        /// <summary>
        /// The layout tree; on each change it is brought in line with <see cref="DocumentsSource"/>.
        /// </summary>
        public LayoutRoot Layout
        {
            get { return _layout; }
            set
            {
                _layout = value;
                SyncDocuments();
            }
        }

        private void OnDocumentsSourceChanged(object oldSource, object newSource)
        {
            if (oldSource is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= OnDocumentsChanged;
            if (newSource is INotifyCollectionChanged newItems) newItems.CollectionChanged += OnDocumentsChanged;
            SyncDocuments();
        }

        private void OnDocumentsChanged(object sender, NotifyCollectionChangedEventArgs e) => SyncDocuments();

        /// <summary>
        /// A tab's close button takes its item out of <see cref="DocumentsSource"/>, which drops its document.
        /// </summary>
        private void OnCloseClick(object sender, RoutedEventArgs e) =>
            ((IList)DocumentsSource).Remove(((FrameworkElement)sender).DataContext);

        /// <summary>
        /// Drops the documents whose item left <see cref="DocumentsSource"/> and inserts one for each new item.
        /// </summary>
        private void SyncDocuments()
        {
            var items = DocumentsSource?.Cast<object>().ToList() ?? new System.Collections.Generic.List<object>();
            var documents = _layout.Descendents().OfType<LayoutDocument>().ToList();
            foreach (var document in documents.Where(d => !items.Contains(d.Content)))
                ((LayoutGroup)document.Parent).Children.Remove(document);
            foreach (var item in items.Where(i => documents.All(d => d.Content != i)))
                InsertDocument(item);
        }

        private void InsertDocument(object item)
        {
            var document = new LayoutDocument { Content = item, Title = Read(item, "Title"), ContentId = Read(item, "ContentId") };
            var pane = _layout.Descendents().OfType<LayoutDocumentPane>().FirstOrDefault();
            if (pane == null) _layout.Children.Add(pane = new LayoutDocumentPane());
            if (LayoutUpdateStrategy?.BeforeInsertDocument(_layout, document, pane) != true)
                pane.Children.Add(document);
            LayoutUpdateStrategy?.AfterInsertDocument(_layout, document);
            // Selected once the tabs hold the new item too: they hear of it after this manager.
            if (Read(item, "IsActive") == bool.TrueString)
                Dispatcher.BeginInvoke(new System.Action(() => ActiveContent = item));
        }

        private static string Read(object item, string property) =>
            TypeDescriptor.GetProperties(item)[property]?.GetValue(item)?.ToString();
    }
}
