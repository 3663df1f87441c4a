// Stand-in for the host platform: a target setting the host knows, with its default value.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface IRegisteredTargetSetting
    {
        string Path { get; }

        object DefaultValue { get; }

        /// <summary>The value the settings give, or the default value when they give none (or are null).</summary>
        bool GetBoolValue(ITargetSettings settings);

        int GetIntValue(ITargetSettings settings);

        string GetStringValue(ITargetSettings settings);
    }
}
