// Stand-in for the host platform: the settings of a target-settings section, by name.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingList : System.Collections.IEnumerable
    {
        /// <summary>The setting of the name; null when the section does not set it.</summary>
        ITargetSetting this[string stName] { get; }
    }
}
