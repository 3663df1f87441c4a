using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The statements generated for a table's cell templates, in the order generated (written from the table's init
	/// provider). They are generated once for the table's type nodes, on a dummy element:
	/// "DUMMY_ELEMENT_NAME.Columns.Column.[n].Template.member := value;", the value naming the data row by the token
	/// INDEX_SUBSTRING and the visible row by ROWINDEX. Each statement is handed out once, for the cells of its column.
	/// </summary>
	public class StatementQueue
	{
		/// <summary>The data row in a column's expression (e.g. PLC_PRG.arr[INDEX]).</summary>
		public const string INDEX_SUBSTRING = "INDEX";

		/// <summary>The row as a constant in a column's expression (guess: in no file of the repository).</summary>
		public const string ROWCONST_SUBSTRING = "ROWCONST";

		/// <summary>What ends the access of a column's template in a statement (after "Columns.Column.[n]").</summary>
		public const string SEARCH_FOR = ".Template";

		/// <summary>The instance the table's statements are generated for (guess: in no file of the repository).</summary>
		public const string DUMMY_ELEMENT_NAME = "DummyElement";

		/// <summary>The visible row in a statement.</summary>
		internal const string ROWINDEX = "ROWINDEX";

		private readonly Queue<string> _statements = new Queue<string>();

		private int _iCountVisibleRows;

		/// <summary>The statements not handed out yet.</summary>
		public int Count => _statements.Count;

		/// <summary>The table element's position; null before it is set.</summary>
		internal VisualSourcePosition Position { get; private set; }

		internal void AddStatement(string stStatement)
		{
			if (!string.IsNullOrEmpty(stStatement))
				_statements.Enqueue(stStatement);
		}

		/// <summary>The rows GetNextStatements gives a statement for.</summary>
		public void SetCountVisibleRows(int iCountVisibleRows)
		{
			_iCountVisibleRows = iCountVisibleRows;
		}

		public void SetSourcePosition(VisualSourcePosition position)
		{
			Position = position;
		}

		/// <summary>
		/// The next statement for the cells of its column in a loop over the rows (i): its template's access (up to
		/// stSearchFor) becomes hint[0] + column + hint[1] (e.g. paCells^3[ROWINDEX]), the visible row the loop's i,
		/// the data row iCurrArrayIndex. Null where the statement names no template.
		/// </summary>
		public string GetNextStatement(string stSearchFor, string[] tableCellTemplateElementHint, ITableComplexElementDelegate5 tableDelegate)
		{
			string stStatement = _statements.Dequeue();
			string stCell = ReplaceTemplateAccess(stStatement, stSearchFor,
				col => tableCellTemplateElementHint[0] + col + string.Concat(tableCellTemplateElementHint.Skip(1)));
			if (null == stCell)
				return null;
			stCell = tableDelegate.ReplaceTokenInString(stCell, ROWINDEX, "i");
			return tableDelegate.ReplaceTokenInString(stCell, INDEX_SUBSTRING, "iCurrArrayIndex");
		}

		/// <summary>
		/// The next statement, once a visible row: entry k for the cell mTempElemsSimple&lt;column&gt;[k], its data row
		/// the table's first row index plus its first visible row plus k. Null where the statement names no template.
		/// </summary>
		public string[] GetNextStatements(ITableComplexElementDelegate5 tableDelegate)
		{
			string stStatement = _statements.Dequeue();
			string stCell = ReplaceTemplateAccess(stStatement, SEARCH_FOR, col => "mTempElemsSimple" + col + "[" + ROWINDEX + "]");
			if (null == stCell)
				return null;
			string[] rows = new string[_iCountVisibleRows];
			for (int k = 0; k < rows.Length; k++)
			{
				string stRow = tableDelegate.ReplaceTokenInString(stCell, ROWINDEX, k.ToString());
				rows[k] = tableDelegate.ReplaceTokenInString(stRow, INDEX_SUBSTRING, "(pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + " + k + ")");
			}
			return rows;
		}

		/// <summary>The statement with each access of a column's template replaced by the column's cell; null where it names none.</summary>
		private static string ReplaceTemplateAccess(string stStatement, string stSearchFor, System.Func<string, string> cell)
		{
			Regex access = new Regex(Regex.Escape(DUMMY_ELEMENT_NAME) + @"\.Columns\.Column\.\[(?<col>\d+)\]" + Regex.Escape(stSearchFor), RegexOptions.ExplicitCapture);
			if (!access.IsMatch(stStatement))
				return null;
			return access.Replace(stStatement, match => cell(match.Groups["col"].Value));
		}
	}
}
