// Stand-in for the host platform: a storage file limited by its number of records.
using System;

namespace _3S.ElreVia.RuntimeStorage
{
    public interface ICountRecordsLimit : IFileLimit
    {
        UInt64 CountRecords { get; set; }
    }
}
