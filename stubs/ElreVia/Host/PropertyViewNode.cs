// Stand-in for the host platform: a node of a property tree.
using System.Collections.Generic;
using _3S.ElreVia.PropertyView;

namespace _3S.ElreVia.Host
{
    public class PropertyViewNode : IPropertyViewNode4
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

        public int ChildCount => _children.Count;

        public IPropertyViewNode GetChild(int nIndex) => _children[nIndex];

        public IPropertyViewNode ParentNode { get; set; }

        public void RemoveAllChilds() => _children.Clear();

        /// <summary>The node's position among its siblings when sorted; 100000: none given.</summary>
        public int SortFlag { get; set; } = 100000;

        public string Id { get; private set; }

        public void SetId(string stId) => Id = stId;

        public string GetId() => Id;

        public int AdditionalFlag { get; set; }
    }
}
