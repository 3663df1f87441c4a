// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionData
    {
        IInputAction InputAction { get; }

        /// <summary>The event's number among the element's events.</summary>
        int EventNr { get; }

        /// <summary>The action's number among the event's actions.</summary>
        int ActionNr { get; }
    }
}
