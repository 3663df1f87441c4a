// Stand-in for the host platform: a type of the visual element model the elements of a visualization or of an element.
using System.Collections.Generic;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemList : IEnumerable<IVisualElem>
    {
        int Count { get; }

        IVisualElem this[int nIndex] { get; }

        IVisualElem GetVisualElem(int nIndex);

        /// <summary>The selected elements, the first selected one first.</summary>
        IVisualElem[] SelectedElements { get; }

        int SelectionCount { get; }

        void SelectAll(bool bSelect);

        /// <summary>The index of the topmost element at the point; -1: none.</summary>
        int FindElement(int x, int y);

        int FindElement(IVisualElem elem);

        /// <summary>The topmost element whose text is edited at the point, and the rectangle of the edit; -1: none.</summary>
        int FindToEdit(int x, int y, ref System.Drawing.Rectangle rect);

        /// <summary>The topmost selected element with a modify point at the point; -1: none.</summary>
        int FindToModify(int x, int y);

        IVisualElem GetVisualElemToModify(int nIndex);

        System.Windows.Forms.Cursor GetCursor(int x, int y, ref CursorState cs);

        void GetSelectionRect(ref System.Drawing.Rectangle rcSelection);

        void OffsetSelection(int xOffset, int yOffset);

        void PaintSelection(System.Drawing.Graphics grfx);

        /// <summary>A click at the point selects (or, additive, toggles) the topmost element there; true: one is selected.</summary>
        bool Select(System.Windows.Forms.Control control, int x, int y, bool bGlobalSelect, bool bAdditiveSelect);

        /// <summary>Selects the elements inside the rectangle.</summary>
        void SelectRect(ref System.Drawing.Rectangle rc, bool bGlobalSelect);

        /// <summary>Puts the element into the list at the index (the drawing order).</summary>
        void Insert(int nIndex, IVisualElem elem);

        void Remove(IVisualElem elem);

        /// <summary>Updates each element as the flags say.</summary>
        void Update(VisualUpdateFlags flags);

        /// <summary>Whether Update with the flags has an element to bring up to date.</summary>
        bool IsToUpdate(VisualUpdateFlags flags);
    }
}
