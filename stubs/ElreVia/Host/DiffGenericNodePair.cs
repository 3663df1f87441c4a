// Stand-in for the host platform: a pair of nodes in the generic diff viewer, with its place in the tree.
using System.Collections.Generic;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.Host
{
    public class DiffGenericNodePair : IDiffGenericNodePair
    {
        public DiffGenericNodePair(IDiffGenericNode left, IDiffGenericNode right, DiffGenericNodePair parent)
        {
            Left = left;
            Right = right;
            Parent = parent;
        }

        public IDiffGenericNode Left { get; }

        public IDiffGenericNode Right { get; }

        public DiffGenericNodePair Parent { get; }

        public List<DiffGenericNodePair> Children { get; } = new List<DiffGenericNodePair>();

        /// <summary>A node on one side only, or two nodes that are not equal.</summary>
        public bool IsDifference => Left == null || Right == null || !Left.EqualsFlat(Right);
    }
}
