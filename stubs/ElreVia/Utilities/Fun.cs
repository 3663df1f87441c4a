// Stand-in for the host platform: small functional helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.Utilities
{
    public static class Fun
    {
        /// <summary>The first item that matches, or the default.</summary>
        public static T Find<T>(Predicate<T> match, IEnumerable<T> items) => items.FirstOrDefault(i => match(i));

        /// <summary>Folds the items from the left, starting with the first; an empty sequence gives the default.</summary>
        /// <summary>Calls the action on each item.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        public static T Foldl1<T>(IEnumerable<T> items, Func<T, T, T> fold) => items.Any() ? items.Aggregate(fold) : default(T);
    }
}
