// Stand-in for the host platform: the target settings of one device; read through IRegisteredTargetSetting.
namespace _3S.ElreVia.Core.TargetSettings
{
    public interface ITargetSettings
    {
    }
}
