using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// A list view sorted by the text of one column (written from its callers: 027's about dialog
    /// sorts by Sort(column, ascending)); a click on a column header sorts by that column, a second
    /// click the other way round.
    /// </summary>
    public class SortableListView : ListView
    {
        private int _sortColumn;

        public void Sort(int column, bool ascending)
        {
            _sortColumn = column;
            Sorting = ascending ? SortOrder.Ascending : SortOrder.Descending;
            ListViewItemSorter = new ColumnComparer(column, ascending);
            Sort();
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            Sort(e.Column, e.Column != _sortColumn || Sorting != SortOrder.Ascending);
        }

        private class ColumnComparer : IComparer
        {
            private readonly int _column;
            private readonly int _sign;

            public ColumnComparer(int column, bool ascending)
            {
                _column = column;
                _sign = ascending ? 1 : -1;
            }

            public int Compare(object x, object y) => _sign * string.Compare(Text(x), Text(y), true, CultureInfo.CurrentCulture);

            private string Text(object item)
            {
                var subItems = ((ListViewItem)item).SubItems;
                return _column < subItems.Count ? subItems[_column].Text : string.Empty;
            }
        }
    }
}
