// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualSourcePosition8 : IVisualSourcePosition2
    {
        bool CompilePosition { get; }

        bool IsTypeNodePosition { get; }

        short TypeNodeId { get; }

        bool ConfiguredInput { get; }

        bool ElementName { get; }

        /// <summary>Whether the position is one inside the element (such as a chart's curve), and which.</summary>
        bool IsElementSpecificPosition(ref ushort usPosition);

        /// <summary>Whether the position is the visualization's background (no element), its colour or its image.</summary>
        bool VisuBackground { get; }

        bool IsVisuBackgroundColor { get; }

        bool IsVisuBackgroundImage { get; }
    }
}
