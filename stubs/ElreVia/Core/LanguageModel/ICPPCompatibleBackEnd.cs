// Stand-in for the host platform: a back end that calls functions in the C++ compiler's calling convention.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICPPCompatibleBackEnd
    {
    }
}
