// Stand-in for the host platform: the kinds and flags of a compiled POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum CompiledPOUFlags
    {
        Intrinsic,
        AliasDecl,
        /// <summary>A function block without code of its own.</summary>
        EmptyFunctionBlock,
    }
}
