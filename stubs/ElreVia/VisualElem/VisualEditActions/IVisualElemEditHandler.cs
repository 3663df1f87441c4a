// Stand-in for the host platform: a handler of the mouse and keyboard while an element is edited in the editor.
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem.VisualEditActions
{
    public interface IVisualElemEditHandler
    {
        Cursor GetCursor(int x, int y, ref CursorState csState);

        bool IsClickedToModify(int x, int y);

        IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed);

        IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed);

        IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed);

        void HandleKeyDown(Keys key, Keys modifiers, int iMouseX, int iMouseY);

        void HandleKeyUp(Keys key, Keys modifiers, int iMouseX, int iMouseY);

        void DoAdditionalPainting(Graphics graphics);
    }
}
