// Stand-in for the host platform: one target setting (a path such as "runtime_identification\version").
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface IRegisteredTargetSetting
    {
        string GetStringValue(ITargetSettings targetSettings);

        bool GetBoolValue(ITargetSettings targetSettings);
    }
}
