// Stand-in for the host platform: an input action that checks its configuration against the other events.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionSupportsConsistencyCheck2
    {
    }
}
