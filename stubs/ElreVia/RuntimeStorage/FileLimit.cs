// Stand-in for the host platform: the kinds of limit of a runtime storage file.
namespace _3S.ElreVia.RuntimeStorage
{
    public enum FileLimit
    {
        NoFileLimit = 0,
        CountRecords = 1,
        StorageSize = 2
    }
}
