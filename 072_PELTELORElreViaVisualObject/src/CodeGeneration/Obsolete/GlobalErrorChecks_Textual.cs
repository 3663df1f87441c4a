using System;
using System.Text;

using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// During the Generation of a visualization code, some common errors can
	/// be checked which affect the whole visualization, e.g. a missing visulization
	/// profile, etc.
	/// This class generates this information in the language model.
	/// </summary>
	public class GlobalErrorChecks_Textual : GlobalErrorChecks
	{
		/// <summary>
		/// Passes null because no additional structure info is needed.
		/// </summary>
		public GlobalErrorChecks_Textual(CodeGenContext cgCon)
			: base(cgCon, null)	  // no additional structure info is required
		{
		}

		/// <summary>
		/// Get Textual error messages
		/// </summary>
		public string ErrorMessages
		{
			get
			{
				if (NoErrors)
				{
					return String.Empty;
				}

				StringBuilder sb = new StringBuilder();

				if (_stMissingProfileError != null)
				{
					sb.Append(String.Format("{{error '{0}'}}", _stMissingProfileError));
				}

				GenerateMissingElementsError(sb);
				GenerateDuplicateIdsErrors(sb);

				return sb.ToString();
			}
		}

		private string GetPositionedError(string stError, VisualElemIndexOrID elemIndexOrID)
		{
			VisualSourcePosition pos = VisualSourcePosition.GetCompilePositionForElement(elemIndexOrID);
			pos.AnyGeneratedMethod = true;
			return string.Format("{0}{1}", pos.PositionPragma, stError);
		}
		private void GenerateMissingElementsError(StringBuilder sb)
		{
			foreach (MissingElementInfo mei in _notInstalledElements)
			{
				// One positioned error per element that is not installed, so each one points at
				// its own element.
				string stError = string.Format(Strings.VisuElemNotInstalled_Pattern, mei.Name);
				string stErrorPragma = string.Format("{{error '{0}' show_compile}}", stError);
				sb.AppendLine(GetPositionedError(stErrorPragma, mei.IndexOrID));
			}
		}
		private void GenerateDuplicateIdsErrors(StringBuilder sb)
		{
			foreach (VisualElemIndexOrID id in _duplicateElementIds)
			{
				// Every element with a duplicate ID gets its own positioned error.
				string stErrorPragma = string.Format("{{error '{0}' show_compile}}", Strings.DuplicateElementIds_Error);
				sb.AppendLine(GetPositionedError(stErrorPragma, id));
			}
		}
	}
}
