// Stand-in for the host platform: what a target supports for visualizations.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IAvailableTargetConstraintsProvider9
    {
        /// <summary>The target draws each element with or without antialiasing of its own.</summary>
        bool TargetvisualizationAntialiasingPerSingleElement { get; }
    }
}
