// Stand-in for the host platform: a visualization that a frame of another visualization shows.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.VisualObject
{
    public interface IFrameVisualizationReferenceInfo : ICloneable
    {
        /// <summary>The name of the visualization that the frame shows.</summary>
        string VisualizationReference { get; }

        /// <summary>The visualization's interface parameters and the expressions the frame passes for them.</summary>
        IEnumerable<IFrameParameterAssignmentInfo> VisualizationParameters { get; }
    }
}
