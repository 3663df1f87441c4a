// Stand-in for the host platform: one version of the pre-compiled state interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext9 : IPreCompileContext
    {
    }
}
