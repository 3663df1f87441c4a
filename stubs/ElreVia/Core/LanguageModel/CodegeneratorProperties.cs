// Stand-in for the host platform: properties the code generator asks a back end about.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum CodegeneratorProperties
    {
        /// <summary>Strings on the left of an assignment are copied as memory.</summary>
        MemCopyStringsOnLeftDirective,
        SizeInputFlexible,
        OutputInternalSupport,
        LongIntegerInternalSupport,
        InterfaceSupported,
        CDeclSupported,
        cgpCompiledROM,
        cgpIsDebuggingSupported,
        /// <summary>The back end does not check array bounds itself.</summary>
        DisallowCheckArrayBounds,
    }
}
