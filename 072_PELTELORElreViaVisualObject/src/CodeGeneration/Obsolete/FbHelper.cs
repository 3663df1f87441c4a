using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// A generated textual function block, written from its callers: its name, declarations, body and methods,
	/// written as language-model XML by a <see cref="LanguageModelGenerator"/>; with bImplicit its header is compiled as
	/// an implicit (generated) one.
	/// </summary>
	internal class FbHelper
	{
		private readonly List<MethodHelper> _methods = new List<MethodHelper>();
		private readonly bool _bImplicit;

		internal FbHelper(string stName, string stBody, bool bImplicit)
		{
			Name = stName;
			Body = stBody;
			_bImplicit = bImplicit;
		}

		/// <summary>A function block of that name with no body, not implicit (a helper that collects declarations).</summary>
		internal FbHelper(string stName)
			: this(stName, null, false)
		{
		}

		internal string Name { get; set; }

		/// <summary>The POU's guid (from the description it is adapted to).</summary>
		internal Guid PouGuid { get; set; }

		internal string Body { get; set; }

		internal DeclarationHelper Declaration { get; } = new DeclarationHelper(false);

		internal IList<MethodHelper> Methods => _methods;

		internal void AddMethod(MethodHelper method) => _methods.Add(method);

		internal string GetInterface()
		{
			string stHeader = "FUNCTION_BLOCK " + Name;
			if (_bImplicit)
				stHeader = "{implicit on}" + stHeader + "{implicit off}";
			return stHeader + Environment.NewLine + Declaration.GetText();
		}

		internal void Generate(LanguageModelGenerator generator) => generator.WriteFunctionBlock(this);
	}
}
