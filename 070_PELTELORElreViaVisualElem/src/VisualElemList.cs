using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The elements of a visualization (or of an element) in their drawing order, over the list that holds them, with
	/// the selection and hit tests the visual editor asks of it (written from the editor's calls): the last element is
	/// drawn on top, so the hit tests look from the end.
	/// </summary>
	public class VisualElemList : IVisualElemList, IVisualElemList3
	{
		private readonly IList _elements;

		public VisualElemList(IList elements)
		{
			_elements = elements;
		}

		public int Count => _elements.Count;

		public IVisualElem this[int nIndex] => (IVisualElem)_elements[nIndex];

		public IVisualElem GetVisualElem(int nIndex) => this[nIndex];

		public IEnumerator<IVisualElem> GetEnumerator() => _elements.Cast<IVisualElem>().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>The selected elements, the first selected one first, the others in drawing order.</summary>
		public IVisualElem[] SelectedElements =>
			this.Where(e => e.Selected).OrderBy(e => (e as IVisualElem15)?.FirstSelected == true ? 0 : 1).ToArray();

		public int SelectionCount => this.Count(e => e.Selected);

		public void SelectAll(bool bSelect)
		{
			foreach (IVisualElem elem in this)
			{
				elem.Selected = bSelect;
				if (elem is IVisualElem15 elem15)
					elem15.FirstSelected = bSelect && elem == this.First();
			}
		}

		/// <summary>The index of the topmost element at the point; -1: none.</summary>
		public int FindElement(int x, int y) => LastIndexWhere(e => e.IsClicked(x, y));

		public int FindElement(IVisualElem elem) => _elements.IndexOf(elem);

		/// <summary>The topmost element whose text is edited at the point, with the rectangle of the edit; -1: none.</summary>
		public int FindToEdit(int x, int y, ref Rectangle rect)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i] is GenericVisualElem elem && elem.IsClickedToEdit(x, y, ref rect))
					return i;
			}
			return -1;
		}

		/// <summary>The topmost selected element with a modify point at the point (it becomes the point modified); -1: none.</summary>
		public int FindToModify(int x, int y) => LastIndexWhere(e => e.Selected && e.IsClickedToModify(x, y));

		public IVisualElem GetVisualElemToModify(int nIndex) => this[nIndex];

		public void Insert(int nIndex, IVisualElem elem) => _elements.Insert(nIndex, elem);

		public void Remove(IVisualElem elem) => _elements.Remove(elem);

		public void Update(VisualUpdateFlags flags)
		{
			List<ElementVersion.IElementVersionUpdater> updaters = APEnvironment.CreateElementVersionUpdaters().ToList();
			foreach (IVisualElem elem in this)
			{
				foreach (ElementVersion.IElementVersionUpdater updater in updaters)
				{
					if (elem is GenericVisualElem genericElem && updater.IsElementToUpdate(genericElem))
						updater.PerformUpdate(genericElem, true);
				}
				elem.Update(flags);
			}
		}

		/// <summary>Whether an element of the list is older than an installed element version updater makes it (Update updates it).</summary>
		public bool IsToUpdate(VisualUpdateFlags flags) =>
			APEnvironment.CreateElementVersionUpdaters().Any(updater => this.OfType<GenericVisualElem>().Any(updater.IsElementToUpdate));

		/// <summary>The cursor of the topmost element that has one at the point; the default cursor elsewhere.</summary>
		public Cursor GetCursor(int x, int y, ref CursorState cs)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				Cursor cursor = (this[i] as GenericVisualElem)?.GetCursor(x, y, ref cs);
				if (cursor != null)
					return cursor;
			}
			cs = CursorState.Normal;
			return Cursors.Default;
		}

		/// <summary>The rectangle around the selected elements (empty: none selected).</summary>
		public void GetSelectionRect(ref Rectangle rcSelection)
		{
			rcSelection = Rectangle.Empty;
			foreach (IVisualElem elem in SelectedElements)
			{
				Rectangle rect = Rectangle.Empty;
				elem.GetRect(ref rect, false, true);
				rcSelection = rcSelection.IsEmpty ? rect : Rectangle.Union(rcSelection, rect);
			}
		}

		public void OffsetSelection(int xOffset, int yOffset)
		{
			foreach (IVisualElem elem in SelectedElements)
				elem.Offset(xOffset, yOffset);
		}

		public void PaintSelection(Graphics grfx)
		{
			foreach (IVisualElem elem in SelectedElements)
				(elem as GenericVisualElem)?.PaintSelection(grfx);
		}

		/// <summary>A click: the topmost element at the point is selected (with the additive key: its selection
		/// toggled, the others kept); a click beside every element clears the selection unless it is additive.
		/// True: an element at the point is selected now.</summary>
		public bool Select(Control control, int x, int y, bool bGlobalSelect, bool bAdditiveSelect)
		{
			int nIndex = FindElement(x, y);
			if (nIndex < 0)
			{
				if (!bAdditiveSelect)
					SelectAll(false);
				return false;
			}
			IVisualElem elem = this[nIndex];
			if (bAdditiveSelect)
				elem.Selected = !elem.Selected;
			else if (!elem.Selected)
			{
				SelectAll(false);
				elem.Selected = true;
			}
			if (elem is IVisualElem15 elem15)
				elem15.FirstSelected = elem.Selected && SelectionCount == 1;
			return elem.Selected;
		}

		/// <summary>An area drag: the elements lying wholly inside the rectangle are selected, the others not.</summary>
		public void SelectRect(ref Rectangle rc, bool bGlobalSelect)
		{
			Rectangle area = rc;
			bool bFirst = true;
			foreach (IVisualElem elem in this)
			{
				Rectangle rect = Rectangle.Empty;
				elem.GetRect(ref rect, false, true);
				elem.Selected = area.Contains(rect);
				if (elem is IVisualElem15 elem15)
				{
					elem15.FirstSelected = elem.Selected && bFirst;
					bFirst &= !elem.Selected;
				}
			}
		}

		private int LastIndexWhere(System.Func<GenericVisualElem, bool> predicate)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i] is GenericVisualElem elem && predicate(elem))
					return i;
			}
			return -1;
		}

		/// <summary>The background of the visualization whose elements these are (none for an element's).</summary>
		public _3S.ElreVia.VisualObject.IBackgroundSettings Background { get; set; }
	}
}
