// Stand-in for the host platform: an adapter of slots the user plugs modules into.
namespace _3S.ElreVia.DeviceObject
{
    public interface ISlotAdapter : IAdapter
    {
    }
}
