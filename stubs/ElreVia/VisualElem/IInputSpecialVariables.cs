// Stand-in for the host platform: the variables the visualization's generated input code has for every element.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputSpecialVariables
    {
        /// <summary>The name of the client data variable (a pointer to the client's data).</summary>
        string ClientDataVariable { get; }

        /// <summary>The name of the pointer to the element's parent visualization.</summary>
        string ParentVisuVariable { get; }
    }
}
