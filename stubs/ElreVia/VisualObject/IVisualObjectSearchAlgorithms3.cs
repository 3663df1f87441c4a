// Stand-in for the host platform: finds visualizations (a caching helper).
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms3 : IVisualObjectSearchAlgorithms2
    {
        /// <summary>The name the application finds any object by (a library's dotted with the library's name).</summary>
        string GetObjectPathWithContext(int nProjectHandle, Guid gdObject, int nPrimaryProjectHandle, Guid gdApplication);
    }
}
