// Stand-in for the host platform: finds visualizations (a caching helper).
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms3 : IVisualObjectSearchAlgorithms2
    {
    }
}
