// Stand-in for the host platform: the language model's configuration (the options the compiler works with).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelConfigurationService
    {
        ICompileOptions CompileOptions { get; }
    }
}
