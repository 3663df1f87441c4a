using _3S.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>The scalar type of a scoped variable.</summary>
	internal class ScalarType : IScalarType
	{
		internal ScalarType(IScopedVariable scopedVariable, string variableName)
		{
			TypeName = scopedVariable.TypeNameFromApp;
			VariableName = variableName;
		}

		public string TypeName { get; }

		/// <summary>The variable of the type ("" where none is given).</summary>
		internal string VariableName { get; }
	}
}
