// Stand-in for the host platform: target settings that tell which paths they set.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettings2 : ITargetSettings
    {
        bool HasSetting(string stPath);
    }
}
