namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The property categories the editor treats apart: the default one (inputs) and a table's columns.</summary>
	internal static class SpecialVisuElemCategories
	{
		internal const string DefaultCategory = "Default";

		internal const string ColumnsCategory = "Columns";
	}
}
