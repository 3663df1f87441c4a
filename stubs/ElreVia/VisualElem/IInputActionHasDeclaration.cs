// Stand-in for the host platform: an input action that declares variables in the visualization's code.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionHasDeclaration
    {
        /// <summary>The variables the action's code needs declared for the element (its names set by the code generation).</summary>
        IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem);
    }
}
