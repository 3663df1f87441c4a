namespace _3S.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	/// <summary>
	/// A pointer member of a table's cell (VisuFbElemSimple) that a column's template may use, and the array the
	/// table's init function block declares for it, one entry a visible row: the cell's member (variableST) points at
	/// the row's entry of the array named variableGenerated plus the column (e.g. mTempDynamicText0[2]), of the
	/// type dataType.
	/// </summary>
	internal class VariableInitializationMapping
	{
		/// <summary>The cell's members that get an array a column: its dynamic texts, its text variables, its state variables.</summary>
		internal static readonly VariableInitializationMapping[] MAPPINGS = new VariableInitializationMapping[] {
			new VariableInitializationMapping("m_pDynamicText", "mTempDynamicText", "VisuStructDynamicText"),
			new VariableInitializationMapping("m_pTextChanges", "mTempTextChanges", "VisuStructTextChanges"),
			new VariableInitializationMapping("m_pStateVariables", "mTempStateVariables", "VisuStructStateVariables"),
		};

		/// <summary>The cell's member (in the template and in VisuFbElemSimple).</summary>
		internal readonly string variableST;

		/// <summary>The name of the array declared for it (the visible column's index follows).</summary>
		internal readonly string variableGenerated;

		/// <summary>The type of the array's entries.</summary>
		internal readonly string dataType;

		private VariableInitializationMapping(string stVariableST, string stVariableGenerated, string stDataType)
		{
			variableST = stVariableST;
			variableGenerated = stVariableGenerated;
			dataType = stDataType;
		}
	}
}
