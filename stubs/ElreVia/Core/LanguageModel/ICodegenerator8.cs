// Stand-in for the host platform: one version of the code generator interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator8 : ICodegenerator
    {
    }
}
