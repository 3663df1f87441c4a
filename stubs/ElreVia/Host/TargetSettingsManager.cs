// Stand-in for the host platform: the target-settings manager.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{06DBA501-46E6-4F76-A8C6-65C76FF1DDC5}")]
    [SystemInterface("_3S.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
    public class TargetSettingsManager : ITargetSettingsManager3
    {
        public ITargetSettingsCollection Settings { get; } = new TargetSettingsCollection();
    }
}
