namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>The types the generated code may use where the loaded libraries define them (the blob-init builders are handed it).</summary>
	internal interface ILocalCodegenTypesMap
	{
	}

	/// <summary>The one map of the code generation.</summary>
	internal class LocalCodegenTypesMap : ILocalCodegenTypesMap
	{
		internal static readonly LocalCodegenTypesMap Singleton = new LocalCodegenTypesMap();

		private LocalCodegenTypesMap()
		{
		}
	}
}
