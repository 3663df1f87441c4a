// Stand-in for the host platform: finds visualizations; the name under which an application shows one.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms4 : IVisualObjectSearchAlgorithms3
    {
        /// <summary>As the other FindVisualization; the handle and guid keep their values where nothing is found.</summary>
        bool FindVisualization(string stName, int nProjectHandle, Guid gdApplication, ref int nVisuProjectHandle, ref Guid gdVisuObject);
    }
}
