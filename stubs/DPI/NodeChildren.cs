// Stand-in for the DPI navigation tree's child handling (DPI.Windows, not served by any registry): a node keeps its
// child nodes, and a child node knows its parent.
using System.Collections.Generic;

namespace DPI.Windows
{
    internal static class NodeChildren
    {
        internal static List<INode> Add(List<INode> childrens, object child, Node parent)
        {
            childrens = childrens ?? new List<INode>();
            var node = child as INode;
            if (node == null) return childrens;
            childrens.Add(node);
            var treeNode = node as Node;
            if (treeNode != null && parent != null) treeNode.Parent = parent;
            return childrens;
        }
    }
}
