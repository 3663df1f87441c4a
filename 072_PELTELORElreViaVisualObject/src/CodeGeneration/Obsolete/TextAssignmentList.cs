using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The texts of a table's cell templates (written from the table's init provider; the dynamic instances' walk over
	/// the cells fills it): each text member (of type pstText) with a text gets a variable holding the text, and the
	/// cell of each row of its column points to it.
	/// </summary>
	public class TextAssignmentList
	{
		private static readonly Regex s_column = new Regex(@"Column\.\[(?<col>\d+)\]\.Template", RegexOptions.ExplicitCapture);

		private class TextEntry
		{
			internal int Column;
			internal string Member;
			internal string Variable;
		}

		private readonly List<string> _declarations = new List<string>();
		private readonly List<TextEntry> _entries = new List<TextEntry>();

		/// <summary>
		/// Adds the text member of a cell's template (its column the one the element's instance name or the node's
		/// path names) where it holds a text; other nodes are left.
		/// </summary>
		internal void AddText(IVisualElem cell, IBasicTypeNode node)
		{
			string stText = node.Value as string;
			if (string.IsNullOrEmpty(stText) || !string.Equals(node.Type?.Name, VisuUtilities.TextParameterStructure.TEXT_TYPE, System.StringComparison.OrdinalIgnoreCase))
				return;
			string stPath = node.CompletePath ?? string.Empty;
			Match match = s_column.Match(stPath);
			if (!match.Success)
				match = s_column.Match(cell?.InstanceName ?? string.Empty);
			if (!match.Success)
				return;
			int iTemplate = stPath.IndexOf(StatementQueue.SEARCH_FOR + ".");
			string stMember = iTemplate >= 0 ? stPath.Substring(iTemplate + StatementQueue.SEARCH_FOR.Length + 1) : stPath;

			string stVariable = "mTempTemplateText" + _entries.Count;
			if (VisualOptionsWatcher.Singleton.UseUnicodeStrings)
				_declarations.Add(string.Format("{0} : WSTRING({1}) := \"{2}\";", stVariable, stText.Length, stText));
			else
				_declarations.Add(string.Format("{0} : STRING({1}) := '{2}';", stVariable, stText.Length, stText));
			_entries.Add(new TextEntry { Column = int.Parse(match.Groups["col"].Value), Member = stMember, Variable = stVariable });
		}

		/// <summary>The declarations of the text variables, one an entry; null where none.</summary>
		public string[] GetDeclarations() => 0 < _declarations.Count ? _declarations.ToArray() : null;

		/// <summary>
		/// The assignments of the texts to the cells, one a text, each a format whose {0} is the visible row; the column
		/// of a cell is its visible one (mapColIndex: selected to visible). Null where none.
		/// </summary>
		public string[] GetAssignments(Dictionary<int, int> mapColIndex)
		{
			string[] assignments = _entries.Where(entry => mapColIndex.ContainsKey(entry.Column))
				.Select(entry => string.Format("mTempElemsSimple{0}[{{0}}].{1} := ADR({2});\n", mapColIndex[entry.Column], entry.Member, entry.Variable))
				.ToArray();
			return 0 < assignments.Length ? assignments : null;
		}
	}
}
