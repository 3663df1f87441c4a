// Stand-in for the host platform: the feature settings manager.
namespace _3S.ElreVia.Core
{
    public interface IFeatureSettingsManager
    {
    }
}
