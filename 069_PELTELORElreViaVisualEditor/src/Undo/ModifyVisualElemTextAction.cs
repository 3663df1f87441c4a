using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>An element's static text edited in place: Redo sets the new text, Undo the old one.</summary>
	internal class ModifyVisualElemTextAction : IUndoableAction
	{
		/// <summary>The path of an element's static text among its values.</summary>
		private const string TextPath = "m_StaticTexts.pstText";

		private readonly VisualEditor _editor;
		private readonly int _nElemId;
		private readonly string _stOldText;
		private readonly string _stNewText;

		public ModifyVisualElemTextAction(VisualEditor editor, int nElemId, string stOldText, string stNewText)
		{
			_editor = editor;
			_nElemId = nElemId;
			_stOldText = stOldText;
			_stNewText = stNewText;
		}

		public object Redo()
		{
			SetText(_stNewText);
			return null;
		}

		public void Undo()
		{
			SetText(_stOldText);
		}

		private void SetText(string stText)
		{
			_editor.FindElementById(_nElemId, out IVisualElem _, out IVisualElem elem);
			if (elem is IVisualElem8 elem8)
				elem8.GetVisualElemMember(TextPath, true, stText).Value = stText;
			// The element's cached paint goes too, so the text shown is the one set (undo as well as redo).
			_editor.OnVisualElementChanged(elem, null);
		}
	}
}
