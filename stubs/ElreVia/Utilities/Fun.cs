// Stand-in for the host platform: small functional helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.Utilities
{
    public static class Fun
    {
        /// <summary>The first item that matches, or the default.</summary>
        public static T Find<T>(Fun1<T, bool> match, IEnumerable<T> items) => items.FirstOrDefault(i => match(i));

        /// <summary>Folds the items from the left, starting with the seed.</summary>
        public static TAcc Foldl<TAcc, T>(IEnumerable<T> items, Func<TAcc, T, TAcc> fold, TAcc seed) => items.Aggregate(seed, fold);

        /// <summary>Folds the items from the left, starting with the first; an empty sequence gives the default.</summary>
        /// <summary>Calls the action on each item.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        public static T Foldl1<T>(IEnumerable<T> items, Func<T, T, T> fold) => items.Any() ? items.Aggregate(fold) : default(T);

        /// <summary>The items given, as a list.</summary>
        public static T[] Tuple<T>(params T[] items) => items;

        /// <summary>The items of the sequences, one sequence after the other.</summary>
        public static IEnumerable<T> Join<T>(params IEnumerable<T>[] sequences) => sequences.SelectMany(s => s).ToArray();

        public static IEnumerable<T> Cast<T>(System.Collections.IEnumerable items) => items.Cast<T>();

        public static IEnumerable<T> Filter<T>(Fun1<T, bool> match, IEnumerable<T> items) => items.Where(i => match(i));

        public static IEnumerable<R> Map<A, R>(Fun1<A, R> map, IEnumerable<A> items) => items.Select(i => map(i));

        public static int Count<T>(IEnumerable<T> items) => items.Count();

        /// <summary>True when an item matches.</summary>
        public static bool Exists<T>(this IEnumerable<T> items, Fun1<T, bool> match) => items.Any(i => match(i));

        public static Pair<A, B> Pair<A, B>(A first, B second) => new Pair<A, B>(first, second);

        /// <summary>True when there are no items.</summary>
        public static bool IsEmpty<T>(IEnumerable<T> items) => !items.Any();
    }
}
