// Stand-in for the host platform: flags of a signature.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum SignatureFlag
    {
        Executable,
        UNION,
        /// <summary>Comparisons in the POU are signed.</summary>
        CmpSigned,
        /// <summary>The signature is a union that holds an interface.</summary>
        INTERFACEUNION,
        Struct,
        /// <summary>An operator that takes no arguments on its left.</summary>
        LeftOperator,
        /// <summary>The signature is an alias of another type.</summary>
        Alias,
}
}
