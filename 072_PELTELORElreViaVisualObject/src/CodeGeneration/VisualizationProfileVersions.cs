namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>The visualization profile's version, asked on every access (as the project's compiler version).</summary>
	internal static class VisualizationProfileVersions
	{
		internal static bool GE_V35_10
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); }
		}

		internal static bool GE_V35_16
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); }
		}

		internal static bool GE_V35_8
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}
}
}
