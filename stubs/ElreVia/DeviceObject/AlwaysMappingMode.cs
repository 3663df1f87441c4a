// Stand-in for the host platform: when an always mapped connector's IO is updated.
namespace _3S.ElreVia.DeviceObject
{
    public enum AlwaysMappingMode
    {
        OnlyIfUnused,
        AlwaysInBusCycle,
    }
}
