using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.MachineControlStudio.Common.ExtensionMethods
{
    /// <summary>
    /// Extension methods for Linq operations
    /// Code from http://stackoverflow.com/questions/489258/linq-distinct-on-a-particular-property/489291#489291;
    /// </summary>
    public static class LinqExtensionMethods
    {
        /// <summary>
        /// Returns all distinct elements of the given source, where "distinctness" is determined via a projection
        /// and the default equality comparer for the projected type.
        /// This operator uses deferred execution and streams the results, although a set of already-seen keys is
        /// retained. If a key is seen multiple times, only the first element with that key is returned. 
        /// </summary>
        /// <remarks>
        /// This is a set operation, by definition, and follows the same rules as any other set operation, such as
        /// Union, Intersection or Except. (Distinct is closer to Union than the others, but the principle is the
        /// same.) In other words, it will buffer as much data as is required to perform the operation,
        /// but it will yield data as soon as it can to do so.
        /// </remarks>
        /// <typeparam name="TSource">Type of the source sequence</typeparam>
        /// <typeparam name="TKey">Type of the projected element</typeparam>
        /// <param name="source">Source sequence</param>
        /// <param name="keySelector">Projection for determining "distinctness"</param>
        /// <returns>A sequence consisting of distinct elements from the source sequence,
        /// comparing them by the specified key projection. </returns>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>
            (this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // The set is created on each enumeration of the returned sequence, so every
            // enumeration starts with no keys seen.
            var seenKeys = new HashSet<TKey>();

            // HashSet.Add returns false for a key it already holds, so only the first element with
            // each key passes. Keys are compared with the default comparer.
            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }
    }
}
