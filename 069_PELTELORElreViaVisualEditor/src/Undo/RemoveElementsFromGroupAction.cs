using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>Elements taken out of a group (written from the editor's calls): Redo takes them out, and, where they are
	/// moved instead of deleted, puts them just above the group where it is held; Undo puts them back into the group at
	/// their positions.</summary>
	internal class RemoveElementsFromGroupAction : GroupActionBase, IUndoableAction
	{
		private readonly Guid[] _ids;
		private readonly Guid _gdGroup;
		private readonly bool _bMoveInsteadOfDelete;
		private List<Tuple<IVisualElem, IVisualElem, int>> _places;

		public RemoveElementsFromGroupAction(VisualEditor editor, Guid[] ids, Guid gdGroup, bool bMoveInsteadOfDelete)
			: base(editor)
		{
			_ids = ids;
			_gdGroup = gdGroup;
			_bMoveInsteadOfDelete = bMoveInsteadOfDelete;
		}

		public object Redo()
		{
			IVisualElem group = Find(_gdGroup);
			if (group == null)
				return null;
			_places = Places(_ids.Select(Find).Where(e => e != null && Parent(e) == group));
			foreach (var place in _places)
				TakeOut(place.Item1);
			if (_bMoveInsteadOfDelete)
			{
				IVisualElem parent = Parent(group);
				int nIndex = IndexOf(group) + 1;
				foreach (var place in _places)
					PutIn(place.Item1, parent, nIndex++);
			}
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
