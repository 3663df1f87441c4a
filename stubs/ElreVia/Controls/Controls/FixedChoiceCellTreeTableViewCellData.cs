// Stand-in for the host platform: a cell value chosen from a fixed list of items.
using System.Collections;

namespace _3S.ElreVia.Controls.Controls
{
    public class FixedChoiceCellTreeTableViewCellData : GenericCellTreeTableViewCellData
    {
        public FixedChoiceCellTreeTableViewCellData(int nSelection, IList items)
        {
            Selection = nSelection;
            Items = items;
        }

        public FixedChoiceCellTreeTableViewCellData(int nSelection, ICollection items)
            : this(nSelection, new ArrayList(items))
        {
        }

        /// <summary>The index of the chosen item; negative for none.</summary>
        public int Selection { get; }

        public IList Items { get; }

        public override GenericCellDataType Type => GenericCellDataType.TriState;

        public override string ToString() => Selection >= 0 && Selection < Items.Count ? System.Convert.ToString(Items[Selection]) : string.Empty;

        public override int CompareTo(object obj) => string.CompareOrdinal(ToString(), obj?.ToString());
    }
}
