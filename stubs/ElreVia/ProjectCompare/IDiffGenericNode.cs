// Stand-in for the host platform: a node of a tree that the generic diff viewer compares.
using System.Collections.Generic;
using System.Drawing;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericNode
    {
        IList<IDiffGenericNode> ChildNodes { get; }

        /// <summary>Equal as a node, without looking at the children.</summary>
        bool EqualsFlat(IDiffGenericNode other);

        Icon Icon { get; }

        string GetString();
    }
}
