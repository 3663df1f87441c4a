// Stand-in for the host platform: a type of the visual element model the elements of a visualization or of an element.
using System.Collections.Generic;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemList : IEnumerable<IVisualElem>
    {
        int Count { get; }

        IVisualElem this[int nIndex] { get; }

        IVisualElem GetVisualElem(int nIndex);
    }
}
