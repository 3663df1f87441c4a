using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The variables the input generator's generated code needs (written from the table's init provider): those of
	/// each input handling method and the additional declarations, as declaration text.
	/// </summary>
	internal class VariableDeclarationTable_Textual
	{
		private readonly List<InputHandlingMethodVariables> _methods = new List<InputHandlingMethodVariables>();
		private readonly StringBuilder _additional = new StringBuilder();

		public void AddMethod(InputHandlingMethodVariables method) => _methods.Add(method);

		public void AddAdditionalDeclaration(string stDeclaration) => _additional.AppendLine(stDeclaration);

		public IEnumerable<InputHandlingMethodVariables> AllMethods => _methods;

		/// <summary>The additional declarations, one a line; empty where none.</summary>
		public string AdditionalDeclarations => _additional.ToString();
	}
}
