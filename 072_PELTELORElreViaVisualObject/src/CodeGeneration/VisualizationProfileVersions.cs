/*
 * Offers version checks under profile-version names, but each property makes the same
 * CompilerVersionGreaterEq call with the same four numbers as the same-named CompilerVersions
 * property. The two classes therefore always return equal values for a given name. Nothing is
 * cached; every read asks again.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>The visualization profile's version, asked on every access (as the project's compiler version).</summary>
	internal static class VisualizationProfileVersions
	{
		internal static bool GE_V35_10
		{
			// Passes 3, 5, 10, 0; there is no GE_V35_10_10 counterpart here.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); }
		}

		internal static bool GE_V35_16
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); }
		}

		internal static bool GE_V35_6
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); }
		}

		internal static bool GE_V35_8
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}

		internal static bool GE_V35_9
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); }
		}

		internal static bool GE_V35_11
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); }
		}

		internal static bool GE_V35_13
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); }
		}

		internal static bool GE_V35_14
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); }
		}

		internal static bool GE_V35_17
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0); }
		}

		/// <summary>
		/// Passes 3, 5, 9, 30, the only check in this class with a non-zero fourth number.
		/// </summary>
		internal static bool GE_V35_9_30
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 30); }
		}

		internal static bool GE_V35_7
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); }
		}
	}
}
