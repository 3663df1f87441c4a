// Stand-in for the host platform: an input action of the visualization's user management.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionVisuUserMgmt
    {
    }
}
