using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The group command (written from the editor's call): Redo puts the elements with the identifications into
	/// a new group element with the id given (made once), where the first of them was, and selects the group; Undo takes
	/// the group away and puts the elements back where they were.</summary>
	internal class GroupSelectedElementsAction : GroupActionBase, IUndoableAction
	{
		private readonly Guid[] _groupedIds;
		private readonly int _nId;
		private IVisualElem _group;
		private List<Tuple<IVisualElem, IVisualElem, int>> _places;

		public GroupSelectedElementsAction(VisualEditor editor, Guid[] groupedIds, int nId)
			: base(editor)
		{
			_groupedIds = groupedIds;
			_nId = nId;
		}

		public object Redo()
		{
			List<IVisualElem> elems = _groupedIds.Select(Find).Where(e => e != null).ToList();
			if (elems.Count == 0)
				return null;
			_places = Places(elems);
			if (_group == null)
			{
				_group = APEnvironment.CreateGenericVisualElem();
				_group.Init(new VisualObjectManager.InitData(Utilities.GroupTypeName, _editor.CurrentVisualObject?.UniqueIdentifier,
					elems[0].OwningObjectGuid, false));
				if (_group is IVisualElem6 group6)
					group6.Id = _nId;
			}
			Rectangle bounds = Rectangle.Empty;
			foreach (IVisualElem elem in _places.Select(p => p.Item1))
			{
				Rectangle r = Rectangle.Empty;
				elem.GetRect(ref r, true, true);
				bounds = bounds.IsEmpty ? r : Rectangle.Union(bounds, r);
				elem.Selected = false;
				TakeOut(elem);
			}
			((IVisualElem13)_group).SetNestedElements(_places.Select(p => p.Item1).ToArray());
			_group.SetRect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			PutIn(_group, _places[0].Item2, _places[0].Item3);
			_group.Selected = true;
			_editor.Invalidate();
			return null;
		}

		public void Undo()
		{
			if (_group == null || _places == null)
				return;
			TakeOut(_group);
			_group.Selected = false;
			((IVisualElem13)_group).SetNestedElements(null);
			foreach (var place in _places)
			{
				PutIn(place.Item1, place.Item2, place.Item3);
				place.Item1.Selected = true;
			}
			_editor.Invalidate();
		}
	}
}
