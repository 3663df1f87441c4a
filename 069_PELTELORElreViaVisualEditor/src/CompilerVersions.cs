namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The project's compiler version, asked on every access.</summary>
	internal static class CompilerVersions
	{
		internal static bool GE_V35_6
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); }
		}

		internal static bool GE_V35_16_30
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 30); }
		}
	}
}
