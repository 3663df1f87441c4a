using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>The statements of a generated textual POU or method (structured text), in order.</summary>
	internal class StatementList
	{
		private readonly List<string> _statements = new List<string>();

		internal void AddStatement(string stStatement) => _statements.Add(stStatement);

		internal string GetText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string stStatement in _statements)
				sb.AppendLine(stStatement);
			return sb.ToString();
		}
	}
}
