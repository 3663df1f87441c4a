// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputCodeGenerationData
    {
        /// <summary>The element whose inputs the code is generated for.</summary>
        IVisualElem Element { get; }

        /// <summary>The source position the action's code positions are offsets of.</summary>
        long BasePosition { get; }
    }
}
