// Stand-in for the host platform: who may read or write a parameter.
using System;

namespace _3S.ElreVia.DeviceObject
{
    [Flags]
    public enum AccessRight
    {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = Read | Write,
    }
}
