// Stand-in for the host platform: one version of an element's interface.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem8 : IVisualElem7
    {
        IVisualElemList GetSubElements();

        /// <summary>The events of the element's input configuration.</summary>
        IInputEvent[] InputEvents { get; }

        void HandleKeyboardEvent(bool bDown, System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY);
        /// <summary>The mouse on the element being modified; the undo actions of what it changed.</summary>
        _3S.ElreVia.Core.Objects.IUndoableAction[] HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y, ref bool bProcessed);
        void SetTargetConstraints(IVisualElemTargetConstraint[] targetConstraints);
        /// <summary>The element has a static text (edited in place).</summary>
        bool SupportsText();

        /// <summary>The element's value at the path; created with the value given where it has none and bCreate is set.</summary>
        IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, object initValue);
    }
}
