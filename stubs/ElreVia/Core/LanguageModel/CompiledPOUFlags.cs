// Stand-in for the host platform: the kinds of a compiled POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum CompiledPOUFlags
    {
        Intrinsic,
        AliasDecl,
    }
}
