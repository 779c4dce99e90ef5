// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): the items of a path tree.
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace uneX.Hurricane.Xaml.Mapper.StructureToDto
{
    public enum StructureType
    {
        Root,
        Node,
        Leaf
    }

    /// <summary>
    /// An entry of a tree built from paths: <see cref="Path"/> is the path up to and including this entry.
    /// </summary>
    public abstract class TreeStructureItem : ViewModel<TreeStructureItem>
    {
        private string _name;
        private string _path;
        private ImageSource _icon;
        private Brush _color;
        private bool _isExpanded;

        protected TreeStructureItem(StructureType type)
        {
            Type = type;
        }

        public StructureType Type { get; }

        public TreeStructureItem Parent { get; set; }

        public string Name
        {
            get => _name;
            set { _name = value; Notify(); }
        }

        public string Path
        {
            get => _path;
            set { _path = value; Notify(); }
        }

        public ImageSource Icon
        {
            get => _icon;
            set { _icon = value; Notify(); }
        }

        public Brush Color
        {
            get => _color;
            set { _color = value; Notify(); }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set { _isExpanded = value; Notify(); }
        }
    }

    /// <summary>
    /// An item holding other items.
    /// </summary>
    public abstract class TreeStructureContainerItem : TreeStructureItem
    {
        protected TreeStructureContainerItem(StructureType type) : base(type)
        {
        }

        public ObservableCollection<TreeStructureItem> Children { get; } = new ObservableCollection<TreeStructureItem>();
    }

    /// <summary>
    /// The top of the tree; it stands for no path segment.
    /// </summary>
    public class TreeStructureRootItem : TreeStructureContainerItem
    {
        public TreeStructureRootItem() : base(StructureType.Root)
        {
        }
    }

    /// <summary>
    /// A folder segment of the paths.
    /// </summary>
    public class TreeStructureNodeItem : TreeStructureContainerItem
    {
        public TreeStructureNodeItem() : base(StructureType.Node)
        {
        }
    }

    /// <summary>
    /// The last segment of a path.
    /// </summary>
    public class TreeStructureLeafItem : TreeStructureItem
    {
        public TreeStructureLeafItem() : base(StructureType.Leaf)
        {
        }
    }
}
