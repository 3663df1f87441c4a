// Stand-in for the host platform: the texts of a parameter set, by namespace and identifier.
namespace _3S.ElreVia.DeviceObject
{
    public interface IStringTable
    {
        IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault);
    }
}
