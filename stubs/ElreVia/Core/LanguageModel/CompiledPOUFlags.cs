// Stand-in for the host platform: flags of a compiled POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum CompiledPOUFlags
    {
        /// <summary>A function block without code of its own.</summary>
        EmptyFunctionBlock,
    }
}
