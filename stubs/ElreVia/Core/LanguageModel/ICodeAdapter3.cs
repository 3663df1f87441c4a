// Stand-in for the host platform: one version of the code adapter interface. It extends ICodeAdapter
// alone: the RISC code adapter is one too and walks no parse tree (the code adapter of a code
// generator that does names ICodeAdapter2 beside it).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter3 : ICodeAdapter
    {
        /// <summary>The memory areas of the application, with those of its libraries.</summary>
        IArea[] GetAreasRecursive();
    }
}
