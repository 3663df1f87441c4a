using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The ungroup command (written from the editor's call): Redo puts each group's elements where the group
	/// was, in their order, and takes the group away; Undo puts the groups back with their elements.</summary>
	internal class UngroupSelectedGroupsAction : GroupActionBase, IUndoableAction
	{
		private readonly IVisualElem[] _groups;
		private readonly List<Tuple<IVisualElem, IVisualElem, int, IVisualElem[]>> _ungrouped = new List<Tuple<IVisualElem, IVisualElem, int, IVisualElem[]>>();

		public UngroupSelectedGroupsAction(VisualEditor editor, IVisualElem[] groups)
			: base(editor)
		{
			_groups = groups;
		}

		public object Redo()
		{
			_ungrouped.Clear();
			foreach (IVisualElem group in _groups)
			{
				IVisualElem[] nested = Nested(group);
				IVisualElem parent = Parent(group);
				int nIndex = IndexOf(group);
				_ungrouped.Add(Tuple.Create(group, parent, nIndex, nested));
				((IVisualElem13)group).SetNestedElements(null);
				TakeOut(group);
				group.Selected = false;
				for (int i = 0; i < nested.Length; i++)
				{
					PutIn(nested[i], parent, nIndex + i);
					nested[i].Selected = true;
				}
			}
			_editor.Invalidate();
			return null;
		}

		public void Undo()
		{
			foreach (var entry in Enumerable.Reverse(_ungrouped))
			{
				foreach (IVisualElem elem in entry.Item4)
				{
					TakeOut(elem);
					elem.Selected = false;
				}
				((IVisualElem13)entry.Item1).SetNestedElements(entry.Item4);
				PutIn(entry.Item1, entry.Item2, entry.Item3);
				entry.Item1.Selected = true;
			}
			_editor.Invalidate();
		}
	}
}
