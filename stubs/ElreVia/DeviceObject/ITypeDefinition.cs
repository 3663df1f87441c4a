// Stand-in for the host platform: a data type a device defines.
namespace _3S.ElreVia.DeviceObject
{
    public interface ITypeDefinition
    {
    }
}
