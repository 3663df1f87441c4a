// Stand-in for the host platform: a device parameter (version 16 of the interface).
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameter16 : IParameter12
    {
    }
}
