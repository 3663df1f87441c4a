// Stand-in for the host platform: a left and a right node the viewer shows side by side; one may be null.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericNodePair
    {
        IDiffGenericNode Left { get; }

        IDiffGenericNode Right { get; }
    }
}
