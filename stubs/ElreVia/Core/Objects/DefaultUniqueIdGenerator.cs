// Stand-in for the host platform: the plain unique id generator. It counts upward from 1 past
// every id in use; its state is the comma-separated list of used ids.
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.Core.Objects
{
    public class DefaultUniqueIdGenerator
    {
        private readonly SortedSet<long> _used = new SortedSet<long>();

        public void Reset() => _used.Clear();

        public long GetNext(bool bMarkAsUsed)
        {
            long next = _used.Count == 0 ? 1 : _used.Max + 1;
            if (bMarkAsUsed)
                _used.Add(next);
            return next;
        }

        public void Use(long nId) => _used.Add(nId);

        public bool IsUsed(long nId) => _used.Contains(nId);

        public void RestoreFromString(string st)
        {
            _used.Clear();
            foreach (string part in (st ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                _used.Add(long.Parse(part));
        }

        public string StoreToString() => string.Join(",", _used.Select(id => id.ToString()));
    }
}
