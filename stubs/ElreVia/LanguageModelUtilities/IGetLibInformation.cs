// Stand-in for the host platform: the libraries of applications and projects.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IGetLibInformation
    {
    }
}
