// Stand-in for the host platform: an input action whose variables take part in renaming.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionSupportsRefactoring
    {
    }
}
