using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>An element put into the edited visualization at a position of its drawing order (written from the
	/// editor's calls): Redo inserts it there, Undo takes it out again.</summary>
	internal class InsertVisualElemAction : IUndoableAction
	{
		protected readonly VisualEditor _editor;
		protected readonly IVisualElem _elem;
		protected readonly int _nPosition;

		public InsertVisualElemAction(VisualEditor editor, IVisualElem elem, int nPosition, int nElemId)
		{
			_editor = editor;
			_elem = elem;
			_nPosition = nPosition;
		}

		public virtual object Redo()
		{
			IVisualElemList list = _editor.CurrentVisualElemList;
			list.Insert(System.Math.Min(_nPosition, list.Count), _elem);
			_editor.Invalidate();
			return null;
		}

		public virtual void Undo()
		{
			_editor.CurrentVisualElemList.Remove(_elem);
			_editor.Invalidate();
		}
	}
}
