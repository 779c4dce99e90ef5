// Stand-in for the docking library Xceed.Wpf.AvalonDock (not served here): the hook that places new contents.
namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// Asked by the docking manager before and after it inserts a content; a Before method that
    /// returns true has placed the content itself.
    /// </summary>
    public interface ILayoutUpdateStrategy
    {
        bool BeforeInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableToShow, ILayoutContainer destinationContainer);
        void AfterInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableShown);
        bool BeforeInsertDocument(LayoutRoot layout, LayoutDocument anchorableToShow, ILayoutContainer destinationContainer);
        void AfterInsertDocument(LayoutRoot layout, LayoutDocument anchorableShown);
    }
}
