// Stand-in for the host platform: the installed device descriptions changed.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public class DeviceRepositoryEventArgs : EventArgs
    {
    }
}
