// Stand-in for the host platform: a visualization object interface: its elements of the kinds a mask names.
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObject6
    {
        IVisualElem[] GetVisualElems(EVisualElemType types);
    }
}
