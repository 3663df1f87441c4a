// Stand-in for the maker's WPF control library (FenveZa.Common.WPFCustomControls): the data grid's cell look-ups.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace FenveZa.UICommon.WPFCustomControls.Extensions
{
    public static class DataGridExtensions
    {
        /// <summary>The cell of the first selected cell, or null when none is selected.</summary>
        public static DataGridCell GetSelectedCell(this DataGrid grid)
        {
            if (grid.SelectedCells.Count == 0)
            {
                return null;
            }
            DataGridCellInfo info = grid.SelectedCells[0];
            return grid.GetCell(grid.Items.IndexOf(info.Item), info.Column.DisplayIndex);
        }

        /// <summary>The cell at the row index and column display index (the row brought into view), or null.</summary>
        public static DataGridCell GetCell(this DataGrid grid, int row, int column)
        {
            if (row < 0 || row >= grid.Items.Count)
            {
                return null;
            }
            var rowContainer = grid.ItemContainerGenerator.ContainerFromIndex(row) as DataGridRow;
            if (rowContainer == null)
            {
                grid.ScrollIntoView(grid.Items[row]);
                grid.UpdateLayout();
                rowContainer = grid.ItemContainerGenerator.ContainerFromIndex(row) as DataGridRow;
            }
            DataGridCellsPresenter presenter = rowContainer == null ? null : FindChild<DataGridCellsPresenter>(rowContainer);
            return presenter?.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
        }

        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? FindChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
