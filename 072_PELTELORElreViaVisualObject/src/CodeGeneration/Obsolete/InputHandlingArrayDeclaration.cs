namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// An array that an input handling method needs declared (written from the table's init provider, which declares
	/// it as "name: ARRAY[0..upper bound] OF base type;").
	/// </summary>
	internal class InputHandlingArrayDeclaration
	{
		public InputHandlingArrayDeclaration(string stVariableName, int iUpperBound, string stBaseType)
		{
			VariableName = stVariableName;
			UpperBound = iUpperBound;
			BaseType = stBaseType;
		}

		public string VariableName { get; }

		public int UpperBound { get; }

		public string BaseType { get; }
	}
}
