/*
 * Exposes named checks of the compiler version, each asking APEnvironment.CompilerVersionMgr again
 * on every read, so the answer follows whatever compiler version is current at that moment. GE_
 * properties are true when the version is at least 3.5 plus the given further parts. The two LT_
 * properties are the exact negations of GE_V35_1 and GE_V35_15. The code generators in this
 * document use GE_V35_1, GE_V35_6, GE_V35_10 and GE_V35_13 to choose what ST to emit.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  internal static class CompilerVersions
  {
    internal static bool GE_V35
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)); }
    }
    internal static bool GE_V35_1
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)); }
    }
    internal static bool GE_V35_3
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0)); }
    }
    internal static bool GE_V35_3_40
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40)); }
    }
    internal static bool GE_V35_4
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0)); }
    }
    internal static bool GE_V35_5
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0)); }
    }
    /// <summary>
    /// Always the opposite of GE_V35_1, so exactly one of the two is true for any compiler version.
    /// </summary>
    internal static bool LT_V35_1
    {
      get { return !(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)); }
    }
    internal static bool GE_V35_6
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)); }
    }
    internal static bool GE_V35_8
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0)); }
    }
    internal static bool GE_V35_8_30
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30)); }
    }
    internal static bool GE_V35_9
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0)); }
    }
    internal static bool GE_V35_9_50
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 50)); }
    }
    internal static bool GE_V35_10
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0)); }
    }
    internal static bool GE_V35_10_10
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 10)); }
    }
    internal static bool GE_V35_11
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)); }
    }
    internal static bool GE_V35_11_10
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10)); }
    }
    internal static bool GE_V35_12
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)); }
    }
    /// <summary>
    /// In AlarmClassSTCodeGenerator this decides whether display option indices start at 0 or 2 and
    /// whether the default-values warning can be emitted.
    /// </summary>
    internal static bool GE_V35_13
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)); }
    }
    internal static bool GE_V35_14
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0)); }
    }
    internal static bool GE_V35_15
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0)); }
    }
    /// <summary>
    /// Always the opposite of GE_V35_15.
    /// </summary>
    internal static bool LT_V35_15
    {
      get { return !(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0)); }
    }
    internal static bool GE_V35_16
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0)); }
    }
    internal static bool GE_V35_17
    {
      get { return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0)); }
    }
  }
}
