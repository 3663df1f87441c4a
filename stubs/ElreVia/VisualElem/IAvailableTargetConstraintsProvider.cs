// Stand-in for the host platform: a visual element interface.
using System;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.VisualElem
{
    public interface IAvailableTargetConstraintsProvider : IAvailableTargetProvider
    {
        /// <summary>The elements whose interior the target turns with them (names, '|' between them; "all").</summary>
        string InteriorRotationElements { get; }
    }
}
