using System.Collections.Generic;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The variables one input handling method of the generated code needs: those to declare and the arrays (written
	/// from the table's init provider).
	/// </summary>
	internal class InputHandlingMethodVariables
	{
		private readonly List<IVariableToDeclare> _variables = new List<IVariableToDeclare>();
		private readonly List<InputHandlingArrayDeclaration> _arrays = new List<InputHandlingArrayDeclaration>();

		public void AddVariableToDeclare(IVariableToDeclare variable) => _variables.Add(variable);

		public void AddArrayDeclaration(InputHandlingArrayDeclaration arrayDeclaration) => _arrays.Add(arrayDeclaration);

		public IEnumerable<IVariableToDeclare> AllVariablesToDeclare => _variables;

		public IEnumerable<InputHandlingArrayDeclaration> ArrayDeclarations => _arrays;
	}
}
