using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The declaration part of a generated textual POU or GVL, written from its callers: variables by section
	/// (VAR_INPUT, VAR, VAR_GLOBAL), in the order they were added; with bImplicit the declarations are compiled as
	/// implicit (generated) ones.
	/// </summary>
	internal class DeclarationHelper
	{
		private readonly bool _bImplicit;
		private readonly List<KeyValuePair<Operator, string>> _variables = new List<KeyValuePair<Operator, string>>();

		internal DeclarationHelper(bool bImplicit)
		{
			_bImplicit = bImplicit;
		}

		internal void AddVariable(Operator section, string stType, string stName) => AddVariable(section, stType, stName, null);

		internal void AddVariable(Operator section, string stType, string stName, string stInitValue)
		{
			string stDeclaration = string.IsNullOrEmpty(stInitValue)
				? string.Format("\t{0} : {1};", stName, stType)
				: string.Format("\t{0} : {1} := {2};", stName, stType, stInitValue);
			_variables.Add(new KeyValuePair<Operator, string>(section, stDeclaration));
			if (section == Operator.None)
				_localVars.Add(VarInfo.Create(stName, stType, stInitValue));
		}

		private readonly List<VarInfo> _localVars = new List<VarInfo>();

		/// <summary>The local variables (section VAR) added so far, in their order, with their types and initial values.</summary>
		internal VarInfo[] GetLocalVars() => _localVars.ToArray();

		/// <summary>The sections with their variables, one section a kind (VAR_INPUT first, then VAR, then VAR_GLOBAL).</summary>
		internal string GetText()
		{
			StringBuilder sb = new StringBuilder();
			AppendSection(sb, Operator.Input, "VAR_INPUT");
			AppendSection(sb, Operator.None, "VAR");
			AppendSection(sb, Operator.VarGlobal, "VAR_GLOBAL");
			return sb.ToString();
		}

		private void AppendSection(StringBuilder sb, Operator section, string stKeyword)
		{
			bool bAny = false;
			foreach (var variable in _variables)
			{
				if (variable.Key != section)
					continue;
				if (!bAny)
				{
					sb.AppendLine(stKeyword);
					if (_bImplicit)
						sb.AppendLine("{implicit on}");
					bAny = true;
				}
				sb.AppendLine(variable.Value);
			}
			if (bAny)
			{
				if (_bImplicit)
					sb.AppendLine("{implicit off}");
				sb.AppendLine("END_VAR");
			}
		}
	}
}
