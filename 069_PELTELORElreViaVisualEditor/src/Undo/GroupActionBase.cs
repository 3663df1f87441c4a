using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// What the editor's group actions share (written from their calls): an element found by its identification among
	/// the edited visualization's elements and the groups' nested ones, and an element taken out of the place that holds
	/// it (the visualization's list, or its group) and put back at a position.
	/// </summary>
	internal abstract class GroupActionBase
	{
		protected readonly VisualEditor _editor;

		protected GroupActionBase(VisualEditor editor)
		{
			_editor = editor;
		}

		/// <summary>The element with the identification, at any depth of groups; null: none.</summary>
		protected IVisualElem Find(Guid gdIdent)
		{
			return All(_editor.CurrentVisualElemList).FirstOrDefault(e => e.Identification == gdIdent);
		}

		private static IEnumerable<IVisualElem> All(IEnumerable<IVisualElem> elems)
		{
			foreach (IVisualElem elem in elems)
			{
				yield return elem;
				foreach (IVisualElem nested in All(Nested(elem)))
					yield return nested;
			}
		}

		/// <summary>The elements the group holds (none for an element that is no group).</summary>
		protected static IVisualElem[] Nested(IVisualElem group)
		{
			return (group as IVisualElem5)?.NestedElements ?? new IVisualElem[0];
		}

		/// <summary>The group that holds the element; null: the visualization's list holds it.</summary>
		protected static IVisualElem Parent(IVisualElem elem)
		{
			return (elem as IVisualElem13)?.NestedElementParent;
		}

		/// <summary>The element's position in the place that holds it.</summary>
		protected int IndexOf(IVisualElem elem)
		{
			IVisualElem parent = Parent(elem);
			return parent == null ? _editor.CurrentVisualElemList.FindElement(elem) : Array.IndexOf(Nested(parent), elem);
		}

		/// <summary>Takes the element out of the place that holds it.</summary>
		protected void TakeOut(IVisualElem elem)
		{
			IVisualElem parent = Parent(elem);
			if (parent == null)
				_editor.CurrentVisualElemList.Remove(elem);
			else
				((IVisualElem13)parent).SetNestedElements(Nested(parent).Where(e => e != elem).ToArray());
		}

		/// <summary>Puts the element into the group (the visualization's list where it is null) at the position (at most
		/// its end).</summary>
		protected void PutIn(IVisualElem elem, IVisualElem parent, int nIndex)
		{
			if (parent == null)
			{
				IVisualElemList list = _editor.CurrentVisualElemList;
				list.Insert(Math.Max(0, Math.Min(nIndex, list.Count)), elem);
				return;
			}
			List<IVisualElem> nested = Nested(parent).ToList();
			nested.Insert(Math.Max(0, Math.Min(nIndex, nested.Count)), elem);
			((IVisualElem13)parent).SetNestedElements(nested.ToArray());
		}

		/// <summary>Where each element was (its group and position), in the order they were held, so that putting them
		/// back in that order restores the places.</summary>
		protected List<Tuple<IVisualElem, IVisualElem, int>> Places(IEnumerable<IVisualElem> elems)
		{
			return elems.Select(e => Tuple.Create(e, Parent(e), IndexOf(e))).OrderBy(t => t.Item3).ToList();
		}

		protected void Restore(List<Tuple<IVisualElem, IVisualElem, int>> places)
		{
			foreach (var place in places)
			{
				if (Parent(place.Item1) != null || _editor.CurrentVisualElemList.FindElement(place.Item1) >= 0)
					TakeOut(place.Item1);
			}
			foreach (var place in places)
				PutIn(place.Item1, place.Item2, place.Item3);
		}
	}
}
