// Stand-in for the docking library Xceed.Wpf.AvalonDock (not served here): the layout tree's elements and containers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// A node of the layout tree.
    /// </summary>
    public interface ILayoutElement
    {
        ILayoutContainer Parent { get; }
    }

    /// <summary>
    /// A layout node that holds other nodes.
    /// </summary>
    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }
    }

    /// <summary>
    /// Base of the layout nodes; <see cref="Parent"/> is kept by the container that holds it.
    /// </summary>
    public abstract class LayoutElement : ILayoutElement
    {
        public ILayoutContainer Parent { get; internal set; }
    }

    /// <summary>
    /// A layout node with an ordered list of children, filled from XAML or code.
    /// </summary>
    [ContentProperty(nameof(Children))]
    public abstract class LayoutGroup : LayoutElement, ILayoutContainer
    {
        protected LayoutGroup()
        {
            Children.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (LayoutElement child in e.OldItems) child.Parent = null;
                if (e.NewItems != null)
                    foreach (LayoutElement child in e.NewItems) child.Parent = this;
            };
        }

        public ObservableCollection<LayoutElement> Children { get; } = new ObservableCollection<LayoutElement>();

        IEnumerable<ILayoutElement> ILayoutContainer.Children => Children;
    }

    /// <summary>
    /// Walks of the layout tree.
    /// </summary>
    public static class LayoutExtensions
    {
        /// <summary>
        /// The nearest container above <paramref name="element"/> that is a <typeparamref name="T"/>, or null.
        /// </summary>
        public static T FindParent<T>(this ILayoutElement element)
        {
            for (var parent = element.Parent; parent != null; parent = parent.Parent)
                if (parent is T found) return found;
            return default(T);
        }

        /// <summary>
        /// Every node below <paramref name="container"/>, depth first.
        /// </summary>
        internal static IEnumerable<ILayoutElement> Descendents(this ILayoutContainer container)
        {
            foreach (var child in container.Children)
            {
                yield return child;
                if (child is ILayoutContainer inner)
                    foreach (var descendent in inner.Descendents()) yield return descendent;
            }
        }
    }
}
