// Stand-in for the host platform: an element's values.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemMemberList : System.Collections.IEnumerable
    {
        IVisualElemMember GetVisualElemMemberByTypeNodeId(long id);

        int Count { get; }

        IVisualElemMember this[int nIndex] { get; }

        void Remove(IVisualElemMember member);
    }
}
