// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualFrameReference
    {
        /// <summary>The name of the visualization the frame shows (qualified where it is a library's).</summary>
        string ReferencedVisualization { get; }
    }
}
