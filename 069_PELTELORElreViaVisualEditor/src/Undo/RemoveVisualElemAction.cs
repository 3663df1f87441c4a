using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>An element taken out of the edited visualization from its position: Redo removes it, Undo puts it back
	/// at that position.</summary>
	internal class RemoveVisualElemAction : InsertVisualElemAction
	{
		public RemoveVisualElemAction(VisualEditor editor, IVisualElem elem, int nPosition, int nElemId)
			: base(editor, elem, nPosition, nElemId)
		{
		}

		public override object Redo()
		{
			base.Undo();
			return null;
		}

		public override void Undo()
		{
			base.Redo();
		}
	}
}
