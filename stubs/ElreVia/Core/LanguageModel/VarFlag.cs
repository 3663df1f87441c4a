// Stand-in for the host platform: the kinds of a declared variable.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum VarFlag
    {
        InputFlag,
        OutputFlag,
        InOutFlag,
        StaticFlag,
        TempFlag,
        GlobalFlag,
        IsRefd,
        Alias,
        dynamicMemoryUsage,
        Constant,
        /// <summary>A local variable (VAR) of a visualization's interface.</summary>
        Local,
        VarInput = InputFlag,
        VarOutput = OutputFlag,
        VarInOut = InOutFlag,
        /// <summary>No kind: a plain variable (VAR).</summary>
        NONE = 100,
        /// <summary>A REFERENCE TO variable.</summary>
        Ref_To = NONE + 1,
}
}
