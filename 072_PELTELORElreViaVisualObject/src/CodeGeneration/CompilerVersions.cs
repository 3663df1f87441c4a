/*
 * Answers compiler version checks for code generation. Each property passes four fixed numbers to
 * APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq and returns the result, or its
 * negation for the LT_ properties. Nothing is cached, so every read asks the manager again and the
 * properties can be read in any order.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>The project's compiler version, asked on every access.</summary>
	internal static class CompilerVersions
	{
		/// <summary>
		/// Passes 3, 4, 0, 0. LT_V34 negates the very same call, so for any one answer the two
		/// always disagree.
		/// </summary>
		internal static bool GE_V34
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); }
		}

		/// <summary>
		/// Negates the call that GE_V35_8 makes, so for a given compiler version exactly one of the
		/// two is true.
		/// </summary>
		internal static bool LT_V35_8
		{
			get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}

		internal static bool GE_V33_2_0
		{
			// Passes 3, 3, 2, 0; the fourth number sent is zero.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0); }
		}

		internal static bool GE_V35_3_60
		{
			// Passes 3, 5, 3, 60. GE_V35_3, GE_V35_3_40 and GE_V35_3_120 share the first three
			// numbers and differ only in the fourth.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 60); }
		}

		internal static bool GE_V35_2
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); }
		}

		internal static bool GE_V35_5
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); }
		}

		internal static bool GE_V35_9_30
		{
			// Passes 3, 5, 9, 30, the same numbers as VisualizationProfileVersions.GE_V35_9_30.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 30); }
		}
		internal static bool GE_V35_1
		{
			// LT_V35_1 reads this property, so a change here changes both.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); }
		}

		internal static bool GE_V35_6
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); }
		}

		internal static bool GE_V35_7
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); }
		}

		internal static bool GE_V35_8
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}

		internal static bool GE_V35_9
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); }
		}

		internal static bool GE_V35_10
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); }
		}

		internal static bool GE_V35_11
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); }
		}

		internal static bool GE_V35_12
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); }
		}

		internal static bool GE_V35_13
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); }
		}

		internal static bool GE_V35_14
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); }
		}

		internal static bool GE_V35_15
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); }
		}

		internal static bool GE_V35_16
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); }
		}

		internal static bool LT_V35_1
		{
			// Defined through the GE_V35_1 property rather than a call of its own, unlike the
			// other LT_ properties.
			get { return !GE_V35_1; }
		}
	

		internal static bool GE_V31_3_2
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 1, 3, 2); }
		}

		internal static bool GE_V32
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0); }
		}

		internal static bool GE_V33
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0); }
		}

		/// <summary>
		/// Passes 3, 4, 1, 0.
		/// </summary>
		internal static bool GE_V341
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0); }
		}

		internal static bool GE_V34_4
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0); }
		}

		internal static bool GE_V35
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); }
		}

		internal static bool GE_V35_3
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0); }
		}

		internal static bool GE_V35_3_40
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); }
		}

		internal static bool GE_V35_4
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); }
		}

		internal static bool GE_V35_17
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0); }
		}

		internal static bool GE_V35_3_120
		{
			// Passes 3, 5, 3, 120, the largest fourth number used with 3, 5, 3.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 120); }
		}

		internal static bool GE_V35_5_20
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 20); }
		}

		internal static bool GE_V35_6_52
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 52); }
		}

		internal static bool GE_V35_10_10
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 10); }
		}

		/// <summary>
		/// Passes 3, 2, 1, 1.
		/// </summary>
		internal static bool GE_V32_1_1
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1); }
		}

		internal static bool GE_V33_1_0
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0); }
		}

		/// <summary>
		/// Passes 3, 3, 1, 10; it sits between GE_V33_1_0 and GE_V33_1_20, which differ only in the
		/// fourth number.
		/// </summary>
		internal static bool GE_V33_1_10
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 10); }
		}

		internal static bool GE_V33_1_20
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 20); }
		}

		internal static bool GE_V34_3
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0); }
		}

		internal static bool GE_V34_5
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0); }
		}

		internal static bool GE_V35_14_10
		{
			// Passes 3, 5, 14, 10.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 10); }
		}

		internal static bool GE_V35_14_30
		{
			// LT_V35_14_30 negates this exact call, so the two always disagree.
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 30); }
		}

		internal static bool GE_V35_15_44
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 44); }
		}

		internal static bool GE_V35_16_32
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 32); }
		}

		internal static bool GE_V35_7_10
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 10); }
		}

		internal static bool GE_V35_7_20
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 20); }
		}

		internal static bool LT_V34
		{
			get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); }
		}

		internal static bool LT_V35
		{
			// Negates the same call as GE_V35 (3, 5, 0, 0).
			get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); }
		}

		internal static bool LT_V35_14_30
		{
			get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 30); }
		}

		internal static bool LT_V35_15
		{
			// Negates the same call as GE_V35_15 (3, 5, 15, 0).
			get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); }
		}

		internal static bool LT_V35_15_50
		{
			// Negates a call with 3, 5, 15, 50; no GE_ property here passes these numbers.
			get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 50); }
		}

		internal static bool LT_V35_16_40
		{
			// Negates a call with 3, 5, 16, 40; no GE_ property here passes these numbers.
			get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 40); }
		}

		internal static bool LT_V35_4
		{
			// Negates the same call as GE_V35_4 (3, 5, 4, 0).
			get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); }
		}
	}
}
