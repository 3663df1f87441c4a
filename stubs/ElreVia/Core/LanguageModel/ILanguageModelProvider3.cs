// Stand-in for the host platform: a language-model provider that tells whether it needs a compile context.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelProvider3 : ILanguageModelProvider2
    {
        bool NeedsContextForLanguageModelProvision { get; }
    }
}
