using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// The interface of a visualization as its declaration text gives it: the variables of its VAR_INPUT, VAR_OUTPUT
	/// and VAR_IN_OUT sections (with their attributes), the attributes before the sections, and what could not be read.
	/// </summary>
	internal class VisualizationInterfaceInfo
	{
		private static readonly Regex s_section = new Regex(@"\b(VAR_INPUT|VAR_OUTPUT|VAR_IN_OUT)\b(.*?)\bEND_VAR\b", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		private static readonly Regex s_attribute = new Regex(@"\{\s*attribute\s+'([^']*)'(?:\s*:=\s*'([^']*)')?\s*\}", RegexOptions.IgnoreCase);
		private static readonly Regex s_declaration = new Regex(@"^\s*([A-Za-z_][A-Za-z0-9_]*)\s*:\s*([^;]*?)(?:\s*:=\s*(.*?))?\s*$", RegexOptions.Singleline);

		private readonly List<string> _errors = new List<string>();

		private VisualizationInterfaceInfo(string stInterface)
		{
			var variables = new List<VarInfo>();
			int iFirstSection = stInterface.Length;
			foreach (Match section in s_section.Matches(stInterface))
			{
				iFirstSection = Math.Min(iFirstSection, section.Index);
				Operator kind = section.Groups[1].Value.ToUpperInvariant() == "VAR_INPUT" ? Operator.Var_Input
					: section.Groups[1].Value.ToUpperInvariant() == "VAR_OUTPUT" ? Operator.Var_Output : Operator.Var_InOut;
				foreach (string stDeclaration in RemoveComments(section.Groups[2].Value).Split(';'))
				{
					var attributes = s_attribute.Matches(stDeclaration).Cast<Match>().ToList();
					string stText = s_attribute.Replace(stDeclaration, string.Empty);
					if (stText.Trim().Length == 0)
						continue;
					Match declaration = s_declaration.Match(stText);
					if (!declaration.Success)
					{
						_errors.Add(string.Format("The declaration '{0}' in the visualization's interface cannot be read.", stText.Trim()));
						continue;
					}
					var variable = new VarInfo(declaration.Groups[1].Value, kind) { type = declaration.Groups[2].Value.Trim() };
					if (declaration.Groups[3].Success)
						variable.init = declaration.Groups[3].Value.Trim();
					foreach (Match attribute in attributes)
						variable.AddAttribute(attribute.Groups[1].Value, attribute.Groups[2].Success ? attribute.Groups[2].Value : null);
					variables.Add(variable);
				}
			}
			Variables = variables.ToArray();
			HasAttributeHide = s_attribute.Matches(stInterface.Substring(0, iFirstSection)).Cast<Match>()
				.Any(m => string.Equals(m.Groups[1].Value, "hide", StringComparison.OrdinalIgnoreCase));
			Checksum = CalculateChecksum(Variables.Select(v => new KeyValuePair<string, string>(v.name, v.type)));
		}

		/// <summary>
		/// The interface of the visualization; null where its declaration has no variable section. A dialog exchanges its
		/// variables through its dialog structure (see RelevantInterfaceVariables).
		/// </summary>
		internal static VisualizationInterfaceInfo CreateIfNeeded(VisualObject visualObject, bool bDialog, bool bUnused)
		{
			string stInterface = visualObject?.Interface?.Text;
			if (string.IsNullOrEmpty(stInterface) || !s_section.IsMatch(stInterface))
				return null;
			return new VisualizationInterfaceInfo(stInterface);
		}

		/// <summary>
		/// A checksum of an interface: its variables' names and types in order (case-insensitive, as IEC names). A
		/// frame's parameters and the referenced visualization's interface give the same checksum while they agree.
		/// </summary>
		internal static uint CalculateChecksum(IEnumerable<KeyValuePair<string, string>> nameAndTypes)
		{
			uint hash = 2166136261;
			foreach (KeyValuePair<string, string> nameAndType in nameAndTypes)
			{
				foreach (char c in (nameAndType.Key + ":" + Regex.Replace(nameAndType.Value ?? string.Empty, @"\s+", string.Empty) + ";").ToUpperInvariant())
				{
					hash = (hash ^ c) * 16777619;
				}
			}
			return hash;
		}

		private static string RemoveComments(string stText)
		{
			return Regex.Replace(Regex.Replace(stText, @"\(\*.*?\*\)", " ", RegexOptions.Singleline), @"//[^\n]*", " ");
		}

		/// <summary>The interface's variables, in the order they are declared.</summary>
		internal VarInfo[] Variables { get; }

		/// <summary>The variables the visualization's block declares for its interface.</summary>
		internal IEnumerable<VarInfo> VariablesForInterfaceDeclaration => Variables;

		/// <summary>The variables a dialog exchanges through its dialog structure (GetDialogInterface/SetDialogInterface).</summary>
		internal VarInfo[] RelevantInterfaceVariables => Variables;

		/// <summary>The VAR_IN_OUT variables: the dialog structure holds their addresses.</summary>
		internal IEnumerable<VarInfo> VariablesWithVarInOutAsPointer => Variables.Where(v => v.vartype == Operator.Var_InOut);

		/// <summary>
		/// Whether the variable refers to the caller's variable (VAR_IN_OUT) rather than holding a copy: the generated
		/// input block and complex elements get it handed on.
		/// </summary>
		internal bool IsRedirectedVariable(VarInfo variable)
		{
			return variable.vartype == Operator.Var_InOut && Variables.Contains(variable);
		}

		/// <summary>Whether the variable is declared REFERENCE TO: the dialog structure holds a reference of its own, which is rebound, not written through.</summary>
		internal static bool IsReferenceVariable(VarInfo variable)
		{
			return Regex.IsMatch(variable.type ?? string.Empty, @"^REFERENCE\s+TO\b", RegexOptions.IgnoreCase);
		}

		/// <summary>Whether the interface declares the attribute 'hide' (before its sections): the visualization's block is hidden too.</summary>
		internal bool HasAttributeHide { get; }

		/// <summary>The checksum of the interface (see CalculateChecksum).</summary>
		internal uint Checksum { get; }

		/// <summary>A statement for each declaration of the interface that could not be read: the build reports it as an error.</summary>
		internal IEnumerable<IStatement> MessageStatements(LanguageModelHelper lmHelp)
		{
			return _errors.Select(stError => lmHelp.CreateMessageStatement(stError, Severity.Error, null, false)).ToList();
		}
	}
}
