/*
 * Answers whether the project's compiler version is at least a given four-part version. Each
 * property calls CompilerVersionGreaterEq anew on every read, so no result is cached and a changed
 * compiler version is seen at once.
 */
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

		internal static bool GE_V35_4
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); }
		}

		internal static bool GE_V35_6
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); }
		}

		internal static bool GE_V35_6_20
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20); }
		}

		internal static bool GE_V35_7
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); }
		}

		internal static bool GE_V35_9
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); }
		}

		internal static bool GE_V35_16
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); }
		}

		internal static bool GE_V35_17
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0); }
		}

		internal static bool GE_34
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); }
		}

		internal static bool GE_34_3
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0); }
		}

		internal static bool GE_V34_4
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0); }
		}

		internal static bool GE_V35_5
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); }
		}

		internal static bool GE_V35_9_30
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 30); }
		}

		internal static bool GE_V35_13
		{
			// A new check is one more property like this, with its own four-part version, and
			// callers read it like a flag.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); }
		}
	}
}
