// Stand-in for the host platform: a precompile context with the libraries and placeholders it references.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext4 : IPreCompileContext
    {
        IPrecompileLibInfo[] ReferencedLibraries { get; }

        ILibraryPlaceholder[] ReferencedPlaceholders { get; }
    }
}
