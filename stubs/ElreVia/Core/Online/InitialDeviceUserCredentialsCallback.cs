// Stand-in for the host platform: asks for the first user of a device that has none yet.
using System;

namespace _3S.ElreVia.Core.Online
{
    public delegate bool InitialDeviceUserCredentialsCallback(Guid deviceGuid, out string stUser, out string stPassword);
}
