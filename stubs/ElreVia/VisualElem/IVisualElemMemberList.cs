// Stand-in for the host platform: an element's values.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemMemberList
    {
        IVisualElemMember GetVisualElemMemberByTypeNodeId(long id);
    }
}
