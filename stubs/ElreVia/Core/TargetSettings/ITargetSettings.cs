// Stand-in for the host platform: the target settings of one device description.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettings
    {
    }
}
