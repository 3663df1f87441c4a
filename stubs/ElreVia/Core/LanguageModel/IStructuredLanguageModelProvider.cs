// Stand-in for the host platform: a language-model provider whose model the host asks for before the compile.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IStructuredLanguageModelProvider
    {
    }
}
