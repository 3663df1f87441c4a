namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>The project's compiler version, asked on every access.</summary>
	internal static class CompilerVersions
	{
		internal static bool GE_34_1
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0); }
		}
	}
}
