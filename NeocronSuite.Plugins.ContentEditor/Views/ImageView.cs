/*
 * A ListView ViewBase whose styles are looked up in the assembly's generic theme by
 * ComponentResourceKeys built from the runtime type, so a subclass gets its own keys.
 */
using System.Windows;
using System.Windows.Controls;

// The styles under ImageView's keys live in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    public class ImageView : ViewBase
    {
        protected override object DefaultStyleKey => new ComponentResourceKey(GetType(), "ImageView");
        protected override object ItemContainerDefaultStyleKey => new ComponentResourceKey(GetType(), "ImageViewItem");
    }
}
