// Stand-in for the host platform: a value of an element, stored under the id of its type node.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemMember
    {
        long Id { get; }

        object Value { get; set; }
    }
}
