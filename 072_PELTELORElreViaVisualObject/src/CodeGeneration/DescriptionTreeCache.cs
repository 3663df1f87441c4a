using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>The description trees (type-node trees) of elements, by their identification, each read from its element once.</summary>
	internal class DescriptionTreeCache
	{
		private readonly Dictionary<Guid, IVisualElem> _elements = new Dictionary<Guid, IVisualElem>();
		private readonly Dictionary<Guid, ITypeNodeTree> _trees = new Dictionary<Guid, ITypeNodeTree>();

		internal DescriptionTreeCache(IEnumerable<IVisualElem> elements)
		{
			foreach (IVisualElem elem in elements)
			{
				_elements[elem.Identification] = elem;
			}
		}

		internal DescriptionTreeCache(IVisualElem elem)
			: this(new[] { elem })
		{
		}

		internal DescriptionTreeCache(FlatVisualElementList elements)
			: this(elements.Select(entry => entry.Element))
		{
		}

		/// <summary>The description tree of the element with that identification; null for an element the cache does not know.</summary>
		internal ITypeNodeTree GetTypeNodeTree(Guid identification)
		{
			ITypeNodeTree tree;
			if (!_trees.TryGetValue(identification, out tree))
			{
				IVisualElem elem;
				tree = _elements.TryGetValue(identification, out elem) ? elem.DescriptionTree : null;
				_trees[identification] = tree;
			}
			return tree;
		}
	}
}
