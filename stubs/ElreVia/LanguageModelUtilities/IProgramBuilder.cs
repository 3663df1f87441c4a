// Stand-in for the host platform: builds a program of a language model.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IProgramBuilder : IPouBuilder
    {
    }
}
