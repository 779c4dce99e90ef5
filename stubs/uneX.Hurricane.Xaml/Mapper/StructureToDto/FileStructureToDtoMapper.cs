// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): builds a tree of items from path lines.
using System;
using System.Collections.Generic;
using System.Linq;

namespace uneX.Hurricane.Xaml.Mapper.StructureToDto
{
    public class FileStructureToDtoMapper
    {
        private static readonly char[] Separators = { '\\', '/' };

        /// <summary>
        /// Adds one <see cref="TreeStructureNodeItem"/> per folder and one <see cref="TreeStructureLeafItem"/> per
        /// distinct path of <paramref name="lines"/> under <paramref name="rootItem"/>. Each new item goes through
        /// <paramref name="itemCallback"/> before it is added (the item returned is added); <paramref name="completed"/>
        /// gets the root when all lines are done. An item's path is its line up to the end of its segment.
        /// </summary>
        public void Create(IEnumerable<string> lines, Func<TreeStructureItem, TreeStructureItem> itemCallback, TreeStructureRootItem rootItem, Action<TreeStructureRootItem> completed)
        {
            var created = new Dictionary<string, TreeStructureItem>();
            foreach (var line in lines)
            {
                TreeStructureContainerItem parent = rootItem;
                var start = 0;
                while (start < line.Length)
                {
                    var end = line.IndexOfAny(Separators, start);
                    var isLeaf = end < 0 || line.Substring(end).All(Separators.Contains);
                    if (end < 0)
                    {
                        end = line.Length;
                    }
                    if (end > start)
                    {
                        var path = line.Substring(0, end);
                        if (!created.TryGetValue(path, out var item))
                        {
                            item = isLeaf ? new TreeStructureLeafItem() : new TreeStructureNodeItem();
                            item.Name = line.Substring(start, end - start);
                            item.Path = path;
                            item.Parent = parent;
                            item = itemCallback(item);
                            created.Add(path, item);
                            parent.Children.Add(item);
                        }
                        if (isLeaf)
                        {
                            break;
                        }
                        parent = (TreeStructureContainerItem)item;
                    }
                    start = end + 1;
                }
            }
            completed(rootItem);
        }
    }
}
