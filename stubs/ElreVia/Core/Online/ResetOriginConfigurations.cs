// Stand-in for the host platform: what a reset to the origin of a device removes.
using System;

namespace _3S.ElreVia.Core.Online
{
    [Flags]
    public enum ResetOriginConfigurations
    {
        None = 0,
        Applications = 1,
        Users = 2,
        Certificates = 4,
        All = Applications | Users | Certificates,
    }
}
