// Stand-in for the host platform: the target settings the host knows.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsProvider
    {
        /// <summary>The registered setting of the path; an unknown path throws.</summary>
        IRegisteredTargetSetting GetSetting(string stPath);

        /// <summary>The registered setting of the path; an unknown path throws when bThrowIfUnknown, else gives null.</summary>
        IRegisteredTargetSetting GetSetting(string stPath, bool bThrowIfUnknown);
    }
}
