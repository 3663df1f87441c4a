/*
 * Gives access to two registered target settings, the runtime core version and compact download,
 * by their setting paths.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    using ELREVIA.ZALDETOR.Connector.Plugin.Base;
    using ELREVIA.ZALDETOR.Connector.Plugin.Services;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.TargetSettings;
    using Plugin.Properties;

    [TypeGuid("{8F48BE6C-9A8B-423F-B5E0-E03120E20631}")]
    public class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// These are expression-bodied, so each read asks APEnvironment.TargetSettingsProvider for
        /// the setting again.
        /// </summary>
        internal static IRegisteredTargetSetting RuntimeCoreVersion => APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_identification\version");
        internal static IRegisteredTargetSetting CompactDownload => APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_features\compact_download");
    }
}
