// Stand-in for the host platform: one version of the language-model builder.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder6 : ILanguageModelBuilder3
    {
    }
}
