// Stand-in for the host platform: a constraint of the visualization's target profile on the elements it may hold.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemTargetConstraint : ICloneable
    {
        VisualElemTargetContraintFlags Flag { get; }

        /// <summary>For a list constraint: the element names it lists, separated by '|'.</summary>
        string ElementList { get; }

        bool Active { get; set; }

        /// <summary>The constraint's name (what a property hidden by it names).</summary>
        string Name { get; }
    }
}
