// Stand-in for the host platform: one version of the code-adapter interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter2 : ICodeAdapter
    {
    }
}
