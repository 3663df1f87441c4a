// Stand-in for the host platform: the target settings of one device type, by path.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettings
    {
        int GetIntValue(string stPath, int nDefault);

        bool GetBoolValue(string stPath, bool bDefault);

        string GetStringValue(string stPath, string stDefault);

        /// <summary>The top sections (the first part of the paths).</summary>
        ITargetSectionList Sections { get; }
    }
}
