// Stand-in for the host platform: the kinds of elements a visualization is asked for (a mask; 255: every kind).
using System;

namespace _3S.ElreVia.VisualObject
{
    [Flags]
    public enum EVisualElemType
    {
    }
}
