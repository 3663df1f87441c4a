// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemList3 : IVisualElemList
    {
        _3S.ElreVia.VisualObject.IBackgroundSettings Background { get; }
    }
}
