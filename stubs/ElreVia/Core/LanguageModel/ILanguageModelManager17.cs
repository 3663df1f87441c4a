// Stand-in for the host platform: one version of the LanguageModelManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager17 : ILanguageModelManager15
    {
    }
}
