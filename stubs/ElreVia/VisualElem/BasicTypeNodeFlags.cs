// Stand-in for the host platform: what an elementary member of an element is edited as.
using System;

namespace _3S.ElreVia.VisualElem
{
    [Flags]
    public enum BasicTypeNodeFlags
    {
        None = 0,
        PaintableColor = 1,
        TextList = 2,
        ImagePool = 4,
        /// <summary>The member's assignment is generated (a frame's visualization node).</summary>
        AssigmentGenerated = 8,
        /// <summary>The member is not assigned in the overlay visualization.</summary>
        AssignmentSuppressedVisuOverlay = 16
    }
}
