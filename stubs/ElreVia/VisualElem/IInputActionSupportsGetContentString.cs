// Stand-in for the host platform: an input action that gives its content as text.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionSupportsGetContentString
    {
    }
}
