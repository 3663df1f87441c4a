// Stand-in for the host platform: helpers of the precompile step.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities
    {
    }
}
