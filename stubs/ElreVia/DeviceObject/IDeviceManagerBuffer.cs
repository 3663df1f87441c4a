// Stand-in for the host platform: the devices of the open projects that a predicate of the device
// manager accepts, kept up to date as devices come and go.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceManagerBuffer
    {
        Guid[] DeviceGuids { get; }
    }
}
