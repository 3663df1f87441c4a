using System.Collections.Generic;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The tab order of the edited visualization: one order for its top level and one for each group, each holding the
	/// elements that take part in it (IVisualElem22), built in the order of the element list.
	/// </summary>
	internal class TabOrderManager
	{
		private readonly VisualEditor _editor;

		private readonly Dictionary<IVisualElem, TabOrderInfo> _byContainer = new Dictionary<IVisualElem, TabOrderInfo>();

		private readonly Dictionary<IVisualElem, IVisualElem> _containerOf = new Dictionary<IVisualElem, IVisualElem>();

		private readonly TabOrderInfo _topLevel = new TabOrderInfo();

		public TabOrderManager(VisualEditor editor)
		{
			_editor = editor;
		}

		/// <summary>Builds the orders again from the editor's elements.</summary>
		public void BuildTabOrder()
		{
			_byContainer.Clear();
			_containerOf.Clear();
			_topLevel.Clear();
			IVisualElemList list = _editor.CurrentVisualElemList;
			if (list == null)
				return;
			var elems = new List<IVisualElem>();
			for (int i = 0; i < list.Count; i++)
				elems.Add(list.GetVisualElem(i));
			Add(null, _topLevel, elems);
		}

		private void Add(IVisualElem container, TabOrderInfo info, IEnumerable<IVisualElem> elems)
		{
			foreach (IVisualElem elem in elems)
			{
				_containerOf[elem] = container;
				if (elem is IVisualElem22 elem22)
					info.Append(elem22);
				IVisualElem[] nested = (elem as IVisualElem5)?.NestedElements;
				if (nested != null)
				{
					var groupInfo = new TabOrderInfo();
					_byContainer[elem] = groupInfo;
					Add(elem, groupInfo, nested);
				}
			}
		}

		/// <summary>The order that the element takes part in: its group's, or the top level's.</summary>
		public TabOrderInfo GetTabOrder(IVisualElem elem)
		{
			if (elem == null)
				return _topLevel;
			if (!_containerOf.ContainsKey(elem))
				BuildTabOrder();
			if (_containerOf.TryGetValue(elem, out IVisualElem container) && container != null && _byContainer.TryGetValue(container, out TabOrderInfo info))
				return info;
			return _topLevel;
		}
	}

	/// <summary>The tab order of one container: its elements, the first at place 1.</summary>
	internal class TabOrderInfo
	{
		private readonly List<IVisualElem22> _order = new List<IVisualElem22>();

		internal void Clear() => _order.Clear();

		internal void Append(IVisualElem22 elem) => _order.Add(elem);

		/// <summary>The element's place (1 the first); one not in the order is appended where bAppendIfMissing, else null.</summary>
		public int? GetExistingIndex(IVisualElem22 elem, bool bAppendIfMissing)
		{
			int index = _order.IndexOf(elem);
			if (index < 0)
			{
				if (!bAppendIfMissing || elem == null)
					return null;
				_order.Add(elem);
				index = _order.Count - 1;
			}
			return index + 1;
		}

		/// <summary>
		/// The element list gave the element a new place: it moves there (places beyond the end put it last); no place
		/// takes it out of the order, unless bKeepInOrder.
		/// </summary>
		public void ElementListValueChanged(IVisualElem22 elem, int? newIndex, bool bKeepInOrder)
		{
			if (elem == null)
				return;
			_order.Remove(elem);
			if (!newIndex.HasValue)
			{
				if (bKeepInOrder)
					_order.Add(elem);
				return;
			}
			int index = System.Math.Max(0, System.Math.Min(newIndex.Value - 1, _order.Count));
			_order.Insert(index, elem);
		}
	}
}
