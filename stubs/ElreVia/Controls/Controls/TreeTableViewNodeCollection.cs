// Stand-in for the host platform: the shown rows of one level of a tree-table view.
using System.Collections.Generic;

namespace _3S.ElreVia.Controls.Controls
{
    public class TreeTableViewNodeCollection : List<TreeTableViewNode>
    {
        public TreeTableViewNodeCollection(IEnumerable<TreeTableViewNode> nodes)
            : base(nodes)
        {
        }
    }
}
