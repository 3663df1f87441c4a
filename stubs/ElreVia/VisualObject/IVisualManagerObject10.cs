// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerObject10
    {
        /// <summary>The manager's font settings of the visualizations below the application.</summary>
        IVisualManagerFontSettings FontSettings { get; }
    }
}
