// Stand-in for the docking library Xceed.Wpf.AvalonDock (not served here): the root, panels, panes and contents of a layout.
using System.Windows.Controls;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// Top of a docking manager's layout; holds its root panel.
    /// </summary>
    public class LayoutRoot : LayoutGroup
    {
    }

    /// <summary>
    /// Lays its children side by side in <see cref="Orientation"/>.
    /// </summary>
    public class LayoutPanel : LayoutGroup
    {
        public Orientation Orientation { get; set; }
    }

    /// <summary>
    /// Pane whose children are the documents shown as tabs.
    /// </summary>
    public class LayoutDocumentPane : LayoutGroup
    {
    }

    /// <summary>
    /// Floating window of a layout; this stand-in never floats panes, so none is ever made.
    /// </summary>
    public abstract class LayoutFloatingWindow : LayoutGroup
    {
    }

    /// <summary>
    /// A shown item: its title, the id that layout files know it by, and its content.
    /// </summary>
    public abstract class LayoutContent : LayoutElement
    {
        public string Title { get; set; }
        public string ContentId { get; set; }
        public object Content { get; set; }
    }

    /// <summary>
    /// Content shown as a document tab.
    /// </summary>
    public class LayoutDocument : LayoutContent
    {
    }

    /// <summary>
    /// Content shown as a tool panel.
    /// </summary>
    public class LayoutAnchorable : LayoutContent
    {
    }
}
