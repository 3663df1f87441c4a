// Stand-in for the host platform: helpers on collections.
using System.Collections.Generic;

namespace _3S.ElreVia.Utilities
{
    public static class CollectionExtensions
    {
        /// <summary>Adds the items, in their order.</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }
    }
}
