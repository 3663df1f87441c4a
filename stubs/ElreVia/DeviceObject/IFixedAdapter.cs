// Stand-in for the host platform: an adapter whose module is fixed by the description.
namespace _3S.ElreVia.DeviceObject
{
    public interface IFixedAdapter : IAdapter
    {
    }
}
