// Stand-in for the host platform: an input action that takes part in generic renaming.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionSupportsGenericRefactoring
    {
    }
}
