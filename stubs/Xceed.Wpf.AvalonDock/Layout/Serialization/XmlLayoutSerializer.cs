// Stand-in for the docking library Xceed.Wpf.AvalonDock (not served here): writes and reads a docking manager's layout as XML.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    /// <summary>
    /// Saves the layout tree of a <see cref="DockingManager"/> (element per node, with panel
    /// orientation and content ids and titles) and restores it.
    /// </summary>
    public class XmlLayoutSerializer
    {
        private readonly DockingManager _manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// Raised on Deserialize for each content read, with the content of the current layout that
        /// has the same id; the handler may change it or cancel to drop the content.
        /// </summary>
        public event EventHandler<LayoutSerializationCallbackEventArgs> LayoutSerializationCallback;

        public void Serialize(TextWriter writer) => Write(_manager.Layout).Save(writer);

        /// <summary>
        /// Replaces the manager's layout by the one read; contents left without content are dropped.
        /// </summary>
        public void Deserialize(TextReader reader)
        {
            var previous = _manager.Layout.Descendents().OfType<LayoutContent>().ToList();
            var root = (LayoutRoot)Read(XElement.Load(reader));
            foreach (var model in root.Descendents().OfType<LayoutContent>().ToList())
            {
                var args = new LayoutSerializationCallbackEventArgs(
                    previous.FirstOrDefault(p => p.ContentId != null && p.ContentId == model.ContentId)?.Content);
                LayoutSerializationCallback?.Invoke(this, args);
                model.Content = args.Content;
                if (args.Cancel || args.Content == null)
                    ((LayoutGroup)model.Parent).Children.Remove(model);
            }

            _manager.Layout = root;
        }

        private static XElement Write(LayoutElement element)
        {
            var node = new XElement(element.GetType().Name);
            if (element is LayoutPanel panel) node.SetAttributeValue("Orientation", panel.Orientation);
            if (element is LayoutContent content)
            {
                node.SetAttributeValue("ContentId", content.ContentId);
                node.SetAttributeValue("Title", content.Title);
            }
            if (element is LayoutGroup group) node.Add(group.Children.Select(Write));
            return node;
        }

        private static LayoutElement Read(XElement node)
        {
            var type = typeof(LayoutRoot).Assembly.GetType(typeof(LayoutRoot).Namespace + "." + node.Name.LocalName, true);
            var element = (LayoutElement)Activator.CreateInstance(type);
            if (element is LayoutPanel panel)
                panel.Orientation = (Orientation)Enum.Parse(typeof(Orientation), (string)node.Attribute("Orientation"));
            if (element is LayoutContent content)
            {
                content.ContentId = (string)node.Attribute("ContentId");
                content.Title = (string)node.Attribute("Title");
            }
            if (element is LayoutGroup group)
                foreach (var child in node.Elements()) group.Children.Add(Read(child));
            return element;
        }
    }

    /// <summary>
    /// The content to show in a content read from a layout file.
    /// </summary>
    public class LayoutSerializationCallbackEventArgs : CancelEventArgs
    {
        public LayoutSerializationCallbackEventArgs(object content)
        {
            Content = content;
        }

        public object Content { get; set; }
    }
}
