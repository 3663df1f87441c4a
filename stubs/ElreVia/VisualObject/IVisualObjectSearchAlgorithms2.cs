// Stand-in for the host platform: finds a visualization by the name an application refers to it by.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms2
    {
        bool FindVisualization(string stName, int nProjectHandle, Guid gdApplication, out int nVisuProjectHandle, out Guid gdVisuObject);

        /// <summary>The name under which the application of the primary project refers to the visualization.</summary>
        string GetVisualizationPathWithContext(int nProjectHandle, Guid gdVisuObject, int nPrimaryProjectHandle, Guid gdApplication);
    }
}
