// Stand-in for the host platform: a storage file limited to a number of records.
namespace _3S.ElreVia.RuntimeStorage
{
    public interface ICountRecordsLimit : IFileLimit
    {
        ulong CountRecords { get; set; }
    }
}
