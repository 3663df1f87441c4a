// Stand-in for the host platform: an input action that declares variables in the visualization's code (second form).
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionHasDeclaration2
    {
    }
}
