// Stand-in for the host platform: the elements of a visualization as one flat list (groups opened).
using System.Collections.Generic;

namespace _3S.ElreVia.VisualElem
{
    public interface IFlatVisualElementList : IEnumerable<IVisualElem>
    {
        void Initialize(IVisualElemList elements);
    }
}
