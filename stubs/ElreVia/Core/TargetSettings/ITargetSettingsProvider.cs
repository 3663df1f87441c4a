// Stand-in for the host platform: looks up the target settings a plug-in reads.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsProvider
    {
        IRegisteredTargetSetting GetSetting(string stPath);
    }
}
