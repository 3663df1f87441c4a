using System.Drawing;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>An element of the editor moved from one point to another (written from the editor's calls): Redo moves it
	/// by the difference, Undo moves it back.</summary>
	internal class MoveVisualElemAction : IUndoableAction
	{
		private readonly VisualEditor _editor;
		private readonly int _nElemId;
		private readonly Point _ptOld;
		private readonly Point _ptNew;

		public MoveVisualElemAction(VisualEditor editor, int nElemId, Point ptOld, Point ptNew)
		{
			_editor = editor;
			_nElemId = nElemId;
			_ptOld = ptOld;
			_ptNew = ptNew;
		}

		public object Redo()
		{
			Offset(_ptNew.X - _ptOld.X, _ptNew.Y - _ptOld.Y);
			return null;
		}

		public void Undo()
		{
			Offset(_ptOld.X - _ptNew.X, _ptOld.Y - _ptNew.Y);
		}

		private void Offset(int xOffset, int yOffset)
		{
			_editor.FindElementById(_nElemId, out IVisualElem _, out IVisualElem elem);
			elem?.Offset(xOffset, yOffset);
			_editor.OnVisualElementChanged(elem, null);
		}
	}
}
