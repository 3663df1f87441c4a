using System.Collections.Generic;
using System.Text.RegularExpressions;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// A complex input (toggle, tap) of a table cell's template element, written from the table's init provider: the
	/// input's name, the assignments generated for it and the local variables they use. The column is the one whose
	/// template the assignments name ("Columns.Column.[n].Template..."), -1 where they name none.
	/// </summary>
	internal class ColumnComplexInput
	{
		/// <summary>The toggle input; its per-row variables are mTempToggleInput&lt;column&gt;.</summary>
		public const string TOGGLE = "Toggle";

		/// <summary>The tap input; its per-row variables are mTempTapInput&lt;column&gt;.</summary>
		public const string TAP = "Tap";

		private static readonly Regex s_column = new Regex(@"Column\.\[(?<col>\d+)\]\.Template", RegexOptions.ExplicitCapture);

		private readonly string _stInputName;
		private readonly string[] _statements;
		private readonly int _iColIndex = -1;

		public ColumnComplexInput(string stInputName, string[] statements, IVisualElem templateElement)
		{
			_stInputName = stInputName;
			_statements = statements;
			TemplateElement = templateElement;
			if (statements != null) {
				foreach (string stStatement in statements) {
					Match match = s_column.Match(stStatement ?? string.Empty);
					if (match.Success) {
						_iColIndex = int.Parse(match.Groups["col"].Value);
						break;
					}
				}
			}
		}

		/// <summary>The cell's template element that holds the input.</summary>
		public IVisualElem TemplateElement { get; }

		/// <summary>The local variables of the input's generated code.</summary>
		public IEnumerable<VarInfo> LocalVars { get; set; }

		public string GetInputName() => _stInputName;

		public string[] GetStatements() => _statements;

		public int GetColIndex() => _iColIndex;
	}
}
