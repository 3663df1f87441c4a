/*
 * Equality comparer that treats two references as equal only when they are the same object,
 * ignoring any Equals or GetHashCode overrides in T.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    /// <summary>
    /// IEqualityComparer<typeparamref name="T"/> that compares by way of reference.
    /// </summary>
    public sealed class IdentityComparer<T> : IEqualityComparer<T>
        where T : class
    {
        public static readonly IdentityComparer<T> Instance = new IdentityComparer<T>();

        public bool Equals(T x, T y)
        {
            return (x == y);
        }

        public int GetHashCode(T obj)
        {
            // Identity-based hash, consistent with the reference test in Equals.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
