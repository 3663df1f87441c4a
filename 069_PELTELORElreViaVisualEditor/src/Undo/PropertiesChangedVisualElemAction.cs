using System.Collections;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>Properties of an element edited in the property view (written from the editor's calls): Redo gives the
	/// properties' nodes the new values, Undo the old ones, through the element as the property view does; where asked,
	/// the property view then shows them.</summary>
	internal class PropertiesChangedVisualElemAction : IUndoableAction
	{
		private readonly VisualEditor _editor;
		private readonly int _nElemId;
		private readonly IPropertyViewNode[] _nodes;
		private readonly ArrayList _oldValues;
		private readonly ArrayList _newValues;
		private readonly bool _bUpdatePropertyView;

		public PropertiesChangedVisualElemAction(VisualEditor editor, int nElemId, IPropertyViewNode[] nodes, ArrayList oldValues, ArrayList newValues, bool bUpdatePropertyView)
		{
			_editor = editor;
			_nElemId = nElemId;
			_nodes = nodes;
			_oldValues = oldValues;
			_newValues = newValues;
			_bUpdatePropertyView = bUpdatePropertyView;
		}

		public object Redo()
		{
			SetValues(_newValues);
			return null;
		}

		public void Undo()
		{
			SetValues(_oldValues);
		}

		private void SetValues(ArrayList values)
		{
			_editor.FindElementById(_nElemId, out IVisualElem _, out IVisualElem elem);
			if (elem != null)
			{
				elem.PropertiesChanged(_nodes, values);
				elem.UpdateChanges();
				if (_bUpdatePropertyView)
					_editor.UpdatePropertyView();
			}
			_editor.Invalidate();
		}
	}
}
