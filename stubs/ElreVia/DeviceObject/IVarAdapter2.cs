// Stand-in for the host platform: an adapter of a parent connector with a variable number of slots.
namespace _3S.ElreVia.DeviceObject
{
    public interface IVarAdapter2 : IAdapter
    {
        int MaxDevices { get; }
    }
}
