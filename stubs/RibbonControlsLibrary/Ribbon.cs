// Stand-in for Microsoft's RibbonControlsLibrary (not served here): the ribbon, its tabs, groups and buttons as plain WPF controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation/ribbon", "Microsoft.Windows.Controls.Ribbon")]

namespace Microsoft.Windows.Controls.Ribbon
{
    /// <summary>
    /// The ribbon bar; its items are the tabs, shown one below the other.
    /// </summary>
    public class Ribbon : ItemsControl
    {
    }

    /// <summary>
    /// A ribbon tab: its header above its groups, which stand side by side.
    /// </summary>
    public class RibbonTab : HeaderedItemsControl
    {
        static RibbonTab()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonTab), new FrameworkPropertyMetadata(typeof(RibbonTab)));
        }
    }

    /// <summary>
    /// A group of a tab: its buttons side by side above its header.
    /// </summary>
    public class RibbonGroup : HeaderedItemsControl
    {
        static RibbonGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonGroup), new FrameworkPropertyMetadata(typeof(RibbonGroup)));
        }
    }

    /// <summary>
    /// A button showing its image (the large one, else the small one) above its label.
    /// </summary>
    public class RibbonButton : Button
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            nameof(Label), typeof(string), typeof(RibbonButton),
            new PropertyMetadata(null, (d, e) => ((RibbonButton)d)._label.Text = (string)e.NewValue));

        public static readonly DependencyProperty LargeImageSourceProperty = DependencyProperty.Register(
            nameof(LargeImageSource), typeof(ImageSource), typeof(RibbonButton),
            new PropertyMetadata(null, (d, e) => ((RibbonButton)d).ShowImage()));

        private readonly Image _image = new Image { Width = 32, Height = 32 };
        private readonly TextBlock _label = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };

        public RibbonButton()
        {
            Content = new StackPanel { Children = { _image, _label } };
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public ImageSource LargeImageSource
        {
            get { return (ImageSource)GetValue(LargeImageSourceProperty); }
            set { SetValue(LargeImageSourceProperty, value); }
        }

        private void ShowImage() => _image.Source = LargeImageSource;
    }
}
