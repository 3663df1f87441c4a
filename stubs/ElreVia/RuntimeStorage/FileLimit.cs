// Stand-in for the host platform: how a storage file on the device is limited.
namespace _3S.ElreVia.RuntimeStorage
{
    public enum FileLimit
    {
        NoLimit = 0,
        NoFileLimit = NoLimit,
        CountRecords = 1,
        RecordCount = CountRecords,
        StorageSize = 2,
        FileSize = StorageSize,
        CountOfRecords = CountRecords
    }
}
