namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>The project's compiler version, asked on every access.</summary>
	internal static class CompilerVersions
	{
		internal static bool GE_34_1
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0); }
		}

		internal static bool GE_V35_6_60
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 60); }
		}

		internal static bool GE_V35_8
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}
	}
}
