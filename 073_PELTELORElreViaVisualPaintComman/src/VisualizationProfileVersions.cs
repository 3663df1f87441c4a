namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// The visualization profile's version; the profile follows the project's compiler version
	/// (the visualization profile manager, 071's, is not in the build).
	/// </summary>
	internal static class VisualizationProfileVersions
	{
		internal static bool GE_V35_11
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); }
		}
	}
}
