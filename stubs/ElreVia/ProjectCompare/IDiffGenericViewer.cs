// Stand-in for the host platform: the host's generic diff viewer, filled by a content provider.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericViewer : IEmbeddedDiffViewer
    {
        void Initialize(IDiffGenericContentProvider content, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);

        IDiffGenericNodePair GetParentNode(IDiffGenericNodePair node);

        /// <summary>The pair above the pair that holds the node (on either side).</summary>
        IDiffGenericNodePair GetParentNode(IDiffGenericNode node);

        /// <summary>The pairs of the tree whose node (left, else right) carries the attribute.</summary>
        System.Collections.Generic.IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute);
    }
}
