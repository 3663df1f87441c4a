// Stand-in for the host platform: one version of the Parameter interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameter5 : IParameter4
    {
    }
}
