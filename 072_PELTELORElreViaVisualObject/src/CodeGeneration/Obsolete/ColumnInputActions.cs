using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The input actions of a table's columns, by column, each column's in the order they were added (written from the
	/// table's init provider; the input generator fills it).
	/// </summary>
	internal class ColumnInputActions
	{
		private readonly SortedDictionary<int, List<ColumnInputAction>> _byColumn = new SortedDictionary<int, List<ColumnInputAction>>();

		public void AddColumnInputAction(ColumnInputAction columnInputAction)
		{
			List<ColumnInputAction> actions;
			if (!_byColumn.TryGetValue(columnInputAction.GetColIndex(), out actions)) {
				actions = new List<ColumnInputAction>();
				_byColumn.Add(columnInputAction.GetColIndex(), actions);
			}
			actions.Add(columnInputAction);
		}

		/// <summary>Whether the column has an action of the type (EXECUTEMOUSEDOWN, ...).</summary>
		public bool HasInputAction(int iActionType, int iColumn)
		{
			List<ColumnInputAction> actions;
			return _byColumn.TryGetValue(iColumn, out actions) && actions.Any(action => action.GetActionType() == iActionType);
		}

		/// <summary>The columns that have input actions, ascending; null where none has.</summary>
		public int[] GetColumns() => 0 < _byColumn.Count ? _byColumn.Keys.ToArray() : null;

		/// <summary>The input actions of the column; null where it has none.</summary>
		public ColumnInputAction[] GetColumnInputAction(int iColumn)
		{
			List<ColumnInputAction> actions;
			return _byColumn.TryGetValue(iColumn, out actions) ? actions.ToArray() : null;
		}
	}
}
