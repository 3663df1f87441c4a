using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The text of an expression with a parameter of a visualization's interface replaced by what is passed for it: each
	/// identifier of that name (in any case) that is not a member of something else.
	/// </summary>
	internal class ExprementPlaceholderReplacer
	{
		private readonly IFrameParameterAssignmentInfo _assignment;

		public ExprementPlaceholderReplacer(IFrameParameterAssignmentInfo assignment)
		{
			_assignment = assignment;
		}

		public string Result { get; private set; }

		public void ReplacePlaceholders(IExprement exprement)
		{
			Result = Regex.Replace(exprement.ToString(), @"(?<![\w.])" + Regex.Escape(_assignment.Parameter) + @"(?!\w)",
				m => _assignment.Value, RegexOptions.IgnoreCase);
		}
	}
}
