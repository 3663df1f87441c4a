// Stand-in for the host platform: the kinds of a frame interface's entries.
namespace _3S.ElreVia.VisualObject
{
    public enum NodeType
    {
        PropertyNode,
        CategoryNode,
        StandardPropertyNode,
        DescriptionNode
    }
}
