using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>A method of a generated textual function block: its name, return type, attributes, declarations and statements.</summary>
	internal class MethodHelper
	{
		internal MethodHelper(string stName, string stReturnType)
		{
			Name = stName;
			ReturnType = stReturnType;
		}

		internal string Name { get; }

		internal string ReturnType { get; }

		/// <summary>The method's attributes ({attribute 'name' := 'value'}), by name.</summary>
		internal Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

		internal DeclarationHelper Declaration { get; } = new DeclarationHelper(false);

		internal StatementList Statements { get; set; } = new StatementList();

		/// <summary>The method's declaration: attributes, header, variables.</summary>
		internal string GetInterface()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var attribute in Attributes)
				sb.AppendFormat("{{attribute '{0}' := '{1}'}}", attribute.Key, attribute.Value).AppendLine();
			sb.AppendFormat("METHOD {0} : {1}", Name, ReturnType).AppendLine();
			sb.Append(Declaration.GetText());
			return sb.ToString();
		}
	}
}
