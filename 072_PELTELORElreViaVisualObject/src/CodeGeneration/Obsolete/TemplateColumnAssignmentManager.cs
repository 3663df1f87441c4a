using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The assignments of a table's cell templates grouped by row: entry k of each batch of cell statements belongs to
	/// row k (written from the table's init provider).
	/// </summary>
	internal class TemplateColumnAssignmentManager
	{
		/// <summary>The token of the row in a cell statement.</summary>
		private const string ROWINDEX = "ROWINDEX";

		private readonly SortedDictionary<int, StringBuilder> _byRow = new SortedDictionary<int, StringBuilder>();

		public void AddAssignment(int iRow, string stAssignment)
		{
			StringBuilder sb;
			if (!_byRow.TryGetValue(iRow, out sb)) {
				sb = new StringBuilder();
				_byRow.Add(iRow, sb);
			}
			sb.AppendLine(stAssignment);
		}

		/// <summary>The rows that have assignments, ascending; null where none has.</summary>
		public int[] GetRowIndices() => 0 < _byRow.Count ? _byRow.Keys.ToArray() : null;

		/// <summary>The row's assignments, one a line; empty where it has none.</summary>
		public string GetAssignments(int iRow)
		{
			StringBuilder sb;
			return _byRow.TryGetValue(iRow, out sb) ? sb.ToString() : string.Empty;
		}

		/// <summary>Appends the statement for the row: its row token replaced by the row's index.</summary>
		public static void AddStatement(StringBuilder sb, int iRow, string stStatement)
		{
			if (!string.IsNullOrEmpty(stStatement)) {
				sb.AppendLine(stStatement.Replace(ROWINDEX, iRow.ToString()));
			}
		}
	}
}
