// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObject5
    {
        /// <summary>The guids of the visualization's language model (an IVisualizationLanguageModelGuidInfo2).</summary>
        object LanguageModelGuidInfo { get; }
    }
}
