// Stand-in for the host platform: one version of the DriverInfo interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDriverInfo5 : IDriverInfo2
    {
    }
}
