// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVariableToDeclare
    {
        /// <summary>The IEC type of the variables.</summary>
        string Type { get; }
        /// <summary>How many variables of the type are declared.</summary>
        int Count { get; }
        /// <summary>The names the code generation gave the declared variables, one a variable.</summary>
        string[] VariableNames { get; set; }
    }
}
