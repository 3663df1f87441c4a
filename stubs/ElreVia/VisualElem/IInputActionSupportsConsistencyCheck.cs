// Stand-in for the host platform: an input action that checks its configuration.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionSupportsConsistencyCheck
    {
    }
}
