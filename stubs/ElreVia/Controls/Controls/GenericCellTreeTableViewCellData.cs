// Stand-in for the host platform: a cell value that shows itself as text and is compared by it.
using System;

namespace _3S.ElreVia.Controls.Controls
{
    public abstract class GenericCellTreeTableViewCellData : IComparable
    {
        public abstract GenericCellDataType Type { get; }

        public abstract int CompareTo(object obj);
    }
}
