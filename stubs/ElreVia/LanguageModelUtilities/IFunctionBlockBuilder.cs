// Stand-in for the host platform: builds a function block of a language model.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IFunctionBlockBuilder : IPouBuilder
    {
    }
}
