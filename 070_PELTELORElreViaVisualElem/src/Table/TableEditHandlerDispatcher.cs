using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
	/// <summary>
	/// The table's own editing in the editor: while the row header is shown, its right edge is
	/// dragged with the mouse to set the row header's width (the element's value at the table's
	/// row-header-width path).
	/// </summary>
	internal sealed class TableEditHandlerDispatcher : IVisualElemEditHandler
	{
		private const int EDGE = 3;

		private readonly GenericVisualElem _owner;

		private readonly GenericVisualElem.VisualTableElem _table;

		private bool _bDragging;

		internal TableEditHandlerDispatcher(GenericVisualElem owner, GenericVisualElem.VisualTableElem table)
		{
			_owner = owner;
			_table = table;
		}

		private int RowHeaderWidth
		{
			get
			{
				object value = _owner.GetVisualElemMember(_table.PathRowHeaderWidth)?.Value;
				return value == null ? 0 : Convert.ToInt32(value);
			}
			set { _owner.GetVisualElemMember(_table.PathRowHeaderWidth, true, value).Value = value; }
		}

		private bool RowHeaderShown
		{
			get
			{
				object value = _owner.GetVisualElemMember(_table.PathShowRowHeader)?.Value;
				return value is bool && (bool)value;
			}
		}

		/// <summary>On the right edge of the row header (within the table's height).</summary>
		private bool OnRowHeaderEdge(int x, int y)
		{
			if (!RowHeaderShown)
				return false;
			Rectangle r = _table.GetRect();
			return y >= r.Top && y <= r.Bottom && Math.Abs(x - (r.Left + RowHeaderWidth)) <= EDGE;
		}

		public Cursor GetCursor(int x, int y, ref CursorState csState)
		{
			if (!_bDragging && !OnRowHeaderEdge(x, y))
				return null;
			csState = CursorState.Resize;
			return Cursors.VSplit;
		}

		public bool IsClickedToModify(int x, int y)
		{
			return OnRowHeaderEdge(x, y);
		}

		public IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
		{
			_bDragging = OnRowHeaderEdge(x, y);
			bProcessed = _bDragging;
			return null;
		}

		public IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
		{
			bProcessed = _bDragging;
			if (_bDragging)
				RowHeaderWidth = Math.Max(0, Math.Min(x, _table.GetRect().Right) - _table.GetRect().Left);
			return null;
		}

		/// <summary>
		/// The last move; the button up itself is left to the element's own handler, which ends the editor's edit with
		/// its one undo step (the table's position before and after, which keeps the row header's width).
		/// </summary>
		public IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
			HandleMouseMove(x, y, ref bProcessed);
			_bDragging = false;
			bProcessed = false;
			return null;
		}

		public void HandleKeyDown(Keys key, Keys modifiers, int iMouseX, int iMouseY)
		{
			if (key == Keys.Escape)
				_bDragging = false;
		}

		public void HandleKeyUp(Keys key, Keys modifiers, int iMouseX, int iMouseY)
		{
		}

		/// <summary>While the edge is dragged: a line where the row header ends.</summary>
		public void DoAdditionalPainting(Graphics graphics)
		{
			if (!_bDragging)
				return;
			Rectangle r = _table.GetRect();
			graphics.DrawLine(Pens.Black, r.Left + RowHeaderWidth, r.Top, r.Left + RowHeaderWidth, r.Bottom);
		}
	}
}
