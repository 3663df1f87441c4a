/*
 * Wraps a single value as a one-item sequence or list. AsEnumerable is lazy and yields the item
 * only when enumerated.
 */
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class ObjectExtensions
    {
        public static IEnumerable<T> AsEnumerable<T>(this T item)
        {
            yield return item;
        }

        public static List<T> AsList<T>(this T item)
        {
            return new List<T> { item };
        }
    }
}
