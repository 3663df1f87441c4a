// Stand-in for the host platform: a storage file limited to a size.
namespace _3S.ElreVia.RuntimeStorage
{
    public interface IStorageSizeLimit : IFileLimit
    {
        ulong Size { get; set; }

        StorageSizeUnit Unit { get; set; }
    }
}
