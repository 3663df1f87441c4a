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
        /// <summary>The code does not depend on the POU's source language.</summary>
        LangindependentCode,
        /// <summary>The code generator needs the names of traced variables.</summary>
        NeedsTraceName,
        /// <summary>The caller clears the stack after a function call.</summary>
        NeedClearStackAfterFunctionCall,
        /// <summary>The back end places constants in a buffer of the code.</summary>
        CONSTBUFFER,
        /// <summary>The back end addresses the application's areas.</summary>
        AREAS,
        /// <summary>The back end does not check array bounds itself.</summary>
        DisallowCheckArrayBounds,
    }
}
