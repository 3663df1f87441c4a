// Stand-in for the host platform: a node of the property tree.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewNode
    {
        IPropertyViewItem Item { get; set; }

        /// <summary>The position of the node among its parent's children.</summary>
        int Index { get; }

        IPropertyViewNode[] Children { get; }

        void AppendChild(IPropertyViewNode node);

        int ChildCount { get; }

        IPropertyViewNode GetChild(int nIndex);

        IPropertyViewNode ParentNode { get; set; }
    }
}
