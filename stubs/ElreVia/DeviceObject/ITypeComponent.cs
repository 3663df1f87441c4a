// Stand-in for the host platform: one component of a structure type a device defines.
namespace _3S.ElreVia.DeviceObject
{
    public interface ITypeComponent
    {
        AccessRight OfflineAccess { get; set; }
    }
}
