// Stand-in for the host platform: the name a visualization is found by.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms
    {
        /// <summary>The name the visualization is found by (without an application's context).</summary>
        string GetVisualizationPath(int nProjectHandle, Guid gdVisuObject);
    }
}
