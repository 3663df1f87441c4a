using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>Elements of a group moved in its drawing order (written from the editor's call): to the front (drawn last)
	/// or the back, by one place or all the way; Redo moves them, Undo gives the group its order before.</summary>
	internal class MoveElementsInGroupAction : GroupActionBase, IUndoableAction
	{
		private readonly Guid[] _ids;
		private readonly Guid _gdGroup;
		private readonly bool _bInFront;
		private readonly bool _bByOne;
		private IVisualElem[] _orderBefore;

		public MoveElementsInGroupAction(VisualEditor editor, Guid[] ids, Guid gdGroup, bool bInFront, bool bByOne)
			: base(editor)
		{
			_ids = ids;
			_gdGroup = gdGroup;
			_bInFront = bInFront;
			_bByOne = bByOne;
		}

		public object Redo()
		{
			IVisualElem group = Find(_gdGroup);
			if (group == null)
				return null;
			_orderBefore = Nested(group);
			List<IVisualElem> order = _orderBefore.ToList();
			Func<IVisualElem, bool> moved = e => _ids.Contains(e.Identification);
			if (!_bByOne)
			{
				List<IVisualElem> others = order.Where(e => !moved(e)).ToList();
				List<IVisualElem> moving = order.Where(moved).ToList();
				order = _bInFront ? others.Concat(moving).ToList() : moving.Concat(others).ToList();
			}
			else if (_bInFront)
			{
				for (int i = order.Count - 2; i >= 0; i--)
					if (moved(order[i]) && !moved(order[i + 1]))
						Swap(order, i, i + 1);
			}
			else
			{
				for (int i = 1; i < order.Count; i++)
					if (moved(order[i]) && !moved(order[i - 1]))
						Swap(order, i, i - 1);
			}
			((IVisualElem13)group).SetNestedElements(order.ToArray());
			_editor.Invalidate();
			return null;
		}

		public void Undo()
		{
			IVisualElem group = Find(_gdGroup);
			if (group != null && _orderBefore != null)
				((IVisualElem13)group).SetNestedElements(_orderBefore);
			_editor.Invalidate();
		}

		private static void Swap(List<IVisualElem> order, int i, int j)
		{
			IVisualElem elem = order[i];
			order[i] = order[j];
			order[j] = elem;
		}
	}
}
