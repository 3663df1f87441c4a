using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// All elements of a visualization in one list: the elements of a group come before the group itself, so a
    /// group is initialized after its children, together with the elements that follow it.
    /// </summary>
    internal class FlatVisualElementList : IEnumerable<FlatVisualElementEntry>
    {
        private readonly List<FlatVisualElementEntry> _entries = new List<FlatVisualElementEntry>();

        internal FlatVisualElementList(IEnumerable<IVisualElem> topLevelElements)
        {
            int iTopLevelIndex = 0;
            foreach (IVisualElem elem in topLevelElements)
            {
                Add(elem, iTopLevelIndex);
                ++iTopLevelIndex;
            }
        }

        private void Add(IVisualElem elem, int iTopLevelIndex)
        {
            IVisualElem[] children = (elem as IVisualElem5)?.NestedElements;
            if (children != null)
            {
                foreach (IVisualElem child in children)
                {
                    Add(child, iTopLevelIndex);
                }
            }
            var elem6 = elem as IVisualElem6;
            _entries.Add(new FlatVisualElementEntry(elem, new VisualElemIndexOrID(elem6 != null ? elem6.Id : iTopLevelIndex)));
        }

        internal int Count => _entries.Count;

        internal FlatVisualElementEntry this[int index] => _entries[index];

        /// <summary>The entry of the element; null where the visualization does not hold it.</summary>
        internal FlatVisualElementEntry FindElementEntry(IVisualElem elem)
        {
            return _entries.Find(entry => ReferenceEquals(entry.Element, elem));
        }

        public IEnumerator<FlatVisualElementEntry> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
