// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputCodeGenerationData2 : IInputCodeGenerationData
    {
        /// <summary>The variables declared for the element's input actions, with the names they were given.</summary>
        IVariableToDeclare[] DeclaredVariables { get; }
        IInputSpecialVariables SpecialVariables { get; }
    }
}
