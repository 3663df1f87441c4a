// Stand-in for the host platform: the platform's dictionary class.
using System.Collections.Generic;

namespace _3S.ElreVia.Utilities
{
    public class LDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public LDictionary()
        {
        }

        public LDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
        }
    }
}
