using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>An element added to the edited visualization (at the end of its drawing order, where the editor names the
	/// position so): Redo adds it, Undo removes it.</summary>
	internal class AddVisualElemAction : InsertVisualElemAction
	{
		public AddVisualElemAction(VisualEditor editor, IVisualElem elem, int nPosition, bool bElementIsNew)
			: base(editor, elem, nPosition, -1)
		{
		}
	}
}
