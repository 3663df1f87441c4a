// Stand-in for the host platform: the project localization manager.
namespace _3S.ElreVia.ProjectLocalization
{
    public interface ILocalizationManager
    {
    }
}
