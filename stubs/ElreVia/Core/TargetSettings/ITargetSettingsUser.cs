// Stand-in for the host platform: marks a plug-in's class that reads target settings.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsUser
    {
    }
}
