using Xceed.Wpf.AvalonDock.Layout;

namespace NeocronSuite.Helpers
{
    /// <summary>
    /// Layout strategy for AvalonDock; the After hooks are empty, so nothing is adjusted after
    /// insertion.
    /// </summary>
    public class LayoutInitializer :  ILayoutUpdateStrategy
    {
        public bool BeforeInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableToShow,
            ILayoutContainer destinationContainer)
        {
            // AvalonDock wants to create a floating window. forbid first
            if (destinationContainer != null &&
                destinationContainer.FindParent<LayoutFloatingWindow>() != null)
            {
                // AvalonDock wants to show the Anchorable in a floating window, cancel it
                return true;
            }
            // Returning false lets AvalonDock choose where the anchorable goes, so every panel not
            // caught above gets the default placement.
            return false;
        }

        public void AfterInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableShown)
        {
        }

        public bool BeforeInsertDocument(LayoutRoot layout, LayoutDocument anchorableToShow,
            ILayoutContainer destinationContainer)
        {
            // Returning false leaves document placement to AvalonDock.
            return false;
        }

        public void AfterInsertDocument(LayoutRoot layout, LayoutDocument anchorableShown)
        {
        }
    }
}
