// Stand-in for the host platform: marks a component that reads target settings.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsUser
    {
    }
}
