// Stand-in for the host platform: a storage file limited by its size.
using System;

namespace _3S.ElreVia.RuntimeStorage
{
    public interface IStorageSizeLimit : IFileLimit
    {
        UInt64 Size { get; set; }

        StorageSizeUnit Unit { get; set; }
    }
}
