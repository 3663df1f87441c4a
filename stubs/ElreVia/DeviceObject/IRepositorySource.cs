// Stand-in for the host platform: a folder of the device repository.

namespace _3S.ElreVia.DeviceObject
{
    public interface IRepositorySource
    {
        string Name { get; }

        string LocationUrl { get; }
    }
}
