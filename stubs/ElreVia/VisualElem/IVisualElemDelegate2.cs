// Stand-in for the host platform: an element type's delegate that also follows the element's dynamic arrays.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemDelegate2 : IVisualElemDelegate
    {
    }
}
