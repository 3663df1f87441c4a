using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>Elements dropped onto a group (written from the editor's call): Redo takes them out of where they are
	/// and adds them to the group (on top of its elements); Undo puts them back where they were.</summary>
	internal class AddElementsToGroupAction : GroupActionBase, IUndoableAction
	{
		private readonly Guid[] _ids;
		private readonly Guid _gdGroup;
		private List<Tuple<IVisualElem, IVisualElem, int>> _places;

		public AddElementsToGroupAction(VisualEditor editor, Guid[] ids, Guid gdGroup)
			: base(editor)
		{
			_ids = ids;
			_gdGroup = gdGroup;
		}

		public object Redo()
		{
			IVisualElem group = Find(_gdGroup);
			if (group == null)
				return null;
			_places = Places(_ids.Select(Find).Where(e => e != null && e != group));
			foreach (var place in _places)
				TakeOut(place.Item1);
			((IVisualElem13)group).SetNestedElements(Nested(group).Concat(_places.Select(p => p.Item1)).ToArray());
			_editor.Invalidate();
			return null;
		}

		public void Undo()
		{
			if (_places == null)
				return;
			Restore(_places);
			_editor.Invalidate();
		}
	}
}
