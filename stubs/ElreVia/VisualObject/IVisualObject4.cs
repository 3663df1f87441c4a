// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObject4 : IVisualObject
    {
        IHotkeysConfiguration Hotkeys { get; }
    }
}
