// Stand-in for the host platform: one version of the code adapter. It extends ICodeAdapter alone:
// the RISC code adapter is one too and walks no parse tree (the code adapter of a code generator
// that does names ICodeAdapter3 beside it).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter4 : ICodeAdapter
    {
        /// <summary>A type held in registers like a scalar.</summary>
        bool IsLikeScalar(ICompiledType type);
    }
}
