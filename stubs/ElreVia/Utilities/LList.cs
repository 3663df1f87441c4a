// Stand-in for the host platform: the platform's list class.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.Utilities
{
    public class LList<T> : List<T>
    {
        public LList()
        {
        }

        public LList(int nCapacity)
            : base(nCapacity)
        {
        }

        /// <summary>The items that match, as an LList.</summary>
        public new LList<T> FindAll(Predicate<T> match)
        {
            var list = new LList<T>();
            list.AddRange(base.FindAll(match));
            return list;
        }
    }
}
