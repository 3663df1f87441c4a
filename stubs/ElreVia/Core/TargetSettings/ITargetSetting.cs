// Stand-in for the host platform: one target setting of a device type.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSetting
    {
        string Name { get; }

        /// <summary>The value the device description gives (bool, int or text).</summary>
        object DefaultValue { get; }
    }
}
