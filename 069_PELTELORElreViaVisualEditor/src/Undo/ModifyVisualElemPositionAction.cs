using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>An element resized or turned: where it was before and after, as the element gives its position
	/// (IVisualElemUndoRedo); Redo puts it where it was after, Undo where it was before.</summary>
	internal class ModifyVisualElemPositionAction : IUndoableAction
	{
		private readonly VisualEditor _editor;
		private readonly int _nElemId;
		private readonly object _oldPositionInfo;
		private readonly object _newPositionInfo;

		public ModifyVisualElemPositionAction(VisualEditor editor, int nElemId, object oldPositionInfo, object newPositionInfo)
		{
			_editor = editor;
			_nElemId = nElemId;
			_oldPositionInfo = oldPositionInfo;
			_newPositionInfo = newPositionInfo;
		}

		public object Redo()
		{
			SetPosition(_newPositionInfo);
			return null;
		}

		public void Undo()
		{
			SetPosition(_oldPositionInfo);
		}

		private void SetPosition(object positionInfo)
		{
			_editor.FindElementById(_nElemId, out IVisualElem _, out IVisualElem elem);
			(elem as IVisualElemUndoRedo)?.SetPositionInfoObject(positionInfo);
			_editor.Invalidate();
		}
	}
}
