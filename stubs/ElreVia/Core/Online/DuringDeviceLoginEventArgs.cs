// Stand-in for the host platform: raised while a device is logged in.
using System;
namespace _3S.ElreVia.Core.Online
{
    public class DuringDeviceLoginEventArgs : EventArgs
    {
    }
}
