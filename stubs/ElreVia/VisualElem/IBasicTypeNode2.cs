// Stand-in for the host platform: an elementary member that tells what it is edited as.
namespace _3S.ElreVia.VisualElem
{
    public interface IBasicTypeNode2 : IBasicTypeNode
    {
        bool HasFlag(BasicTypeNodeFlags flag);
    }
}
