using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The elements of a list as one flat list: each element, then the elements nested in it (a group's), in order.</summary>
	[TypeGuid("{11C14B81-B9E2-49A1-963C-EAFA58ACA0BE}")]
	public class FlatVisualElementWrapper : IFlatVisualElementList
	{
		private readonly List<IVisualElem> _elements = new List<IVisualElem>();

		public void Initialize(IVisualElemList elements)
		{
			_elements.Clear();
			Add(elements);
		}

		private void Add(IVisualElemList elements)
		{
			if (elements == null)
				return;
			foreach (IVisualElem elem in elements)
			{
				_elements.Add(elem);
				if (elem is IVisualElem8 group)
					Add(group.GetSubElements());
			}
		}

		public IEnumerator<IVisualElem> GetEnumerator() => _elements.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
