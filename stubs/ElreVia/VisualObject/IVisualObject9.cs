// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObject9 : IVisualObject
    {
        /// <summary>The interface the visualization offers as a frame (its hierarchical properties).</summary>
        IHierarchicalProperties FrameInterfaceConfiguration { get; }
    }
}
