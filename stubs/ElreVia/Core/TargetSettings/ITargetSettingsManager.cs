// Stand-in for the host platform: one version of the TargetSettingsManager interface.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsManager
    {
        ITargetSettingsCollection Settings { get; }
    }
}
