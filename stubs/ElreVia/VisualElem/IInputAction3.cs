// Stand-in for the host platform: an input action that gives its texts for the element list.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputAction3 : IInputAction2
    {
    }
}
