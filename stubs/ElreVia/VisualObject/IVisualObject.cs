// Stand-in for the host platform: a visualization and its elements.
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObject : IObject
    {
        IVisualElemList VisualElemList { get; }
    }
}
