// Stand-in for the host platform: a position in a visualization (an element and what inside it), packed into the
// position of a message.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualSourcePosition2
    {
        long Position { get; set; }

        short ElementNumber { get; }

        void SetElementNumber(short nElementNumber);

        /// <summary>Whether the position is one of the compiled code (a message of the build).</summary>
        void SetCompilePosition(bool bCompilePosition);

        /// <summary>Whether the position is in the element's configured inputs.</summary>
        void SetConfiguredInput(bool bConfiguredInput);

        /// <summary>Points the position at a type node of the element (its id, below 4096).</summary>
        void SetTypeNodeId(long lTypeNodeId);

        /// <summary>The event and action of the element's configured inputs, and the action's data (0 to 63).</summary>
        int ConfiguredInputEventNr { get; set; }

        int ConfiguredInputActionNr { get; set; }

        int ConfiguredInputActionData { get; set; }

        /// <summary>Whether the position is the element's instance name.</summary>
        void SetElementName(bool bElementName);
    }
}
