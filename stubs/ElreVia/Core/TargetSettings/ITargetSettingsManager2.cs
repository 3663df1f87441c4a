// Stand-in for the host platform: one version of the TargetSettingsManager interface.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsManager2 : ITargetSettingsManager
    {
        /// <summary>Registers a setting with its default value (a setting registered again is replaced).</summary>
        IRegisteredTargetSetting RegisterSetting(string stPath, object defaultValue, string stDescription, string stCategory, object minValue, object maxValue);
    }
}
