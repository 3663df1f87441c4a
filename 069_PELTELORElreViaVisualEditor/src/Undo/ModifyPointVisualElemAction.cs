using System.Drawing;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>One of an element's modify points (a handle) moved from one point to another (written from the editor's
	/// calls): Redo moves it by the difference (the element keeps where it was, for Undo); Undo puts the element back
	/// there, or, where the move was made before the action, moves the point back.</summary>
	internal class ModifyPointVisualElemAction : IUndoableAction
	{
		private readonly VisualEditor _editor;
		private readonly int _nElemId;
		private readonly Point _ptBegin;
		private readonly Point _ptEnd;
		private readonly int _nModifyPoint;
		private readonly Point _ptElemPoint;
		private readonly ModifyPointAction _action;
		private object _positionBefore;

		public ModifyPointVisualElemAction(VisualEditor editor, int nElemId, Point ptBegin, Point ptEnd, int nModifyPoint, Point ptElemPoint,
			ModifyPointAction action = ModifyPointAction.PointAsOffset)
		{
			_editor = editor;
			_nElemId = nElemId;
			_ptBegin = ptBegin;
			_ptEnd = ptEnd;
			_nModifyPoint = nModifyPoint;
			_ptElemPoint = ptElemPoint;
			_action = action;
		}

		public object Redo()
		{
			IVisualElem elem = Element;
			if (elem != null)
			{
				_positionBefore = (elem as IVisualElemUndoRedo)?.CreatePositionInfoObject();
				Modify(elem, _ptEnd.X - _ptBegin.X, _ptEnd.Y - _ptBegin.Y);
			}
			return null;
		}

		public void Undo()
		{
			IVisualElem elem = Element;
			if (elem is IVisualElemUndoRedo undoRedo && _positionBefore != null)
				undoRedo.SetPositionInfoObject(_positionBefore);
			else if (elem != null)
				Modify(elem, _ptBegin.X - _ptEnd.X, _ptBegin.Y - _ptEnd.Y);
			_editor.Invalidate();
		}

		private IVisualElem Element
		{
			get
			{
				_editor.FindElementById(_nElemId, out IVisualElem _, out IVisualElem elem);
				return elem;
			}
		}

		private void Modify(IVisualElem elem, int xOffset, int yOffset)
		{
			elem.ModifyPoint(_nModifyPoint, xOffset, yOffset, _ptElemPoint, _action);
			elem.ModifyPoint(_nModifyPoint, 0, 0, _ptElemPoint, ModifyPointAction.UpdateEnd);
			_editor.Invalidate();
		}
	}
}
