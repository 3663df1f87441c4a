// Stand-in for the host platform: a node of a property tree.
using System.Collections.Generic;
using _3S.ElreVia.PropertyView;

namespace _3S.ElreVia.Host
{
    public class PropertyViewNode : IPropertyViewNode
    {
        private readonly List<IPropertyViewNode> _children = new List<IPropertyViewNode>();

        public IPropertyViewItem Item { get; set; }

        public int Index { get; private set; }

        public IPropertyViewNode[] Children => _children.ToArray();

        public void AppendChild(IPropertyViewNode node)
        {
            if (node is PropertyViewNode n)
                n.Index = _children.Count;
            _children.Add(node);
        }
    }
}
