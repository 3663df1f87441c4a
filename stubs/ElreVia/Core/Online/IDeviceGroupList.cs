// Stand-in for the host platform: the groups of a device's users.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceGroupList : IEnumerable<IDeviceGroup>
    {
        int Count { get; }

        DeviceUserManagementFlags Flags { get; }

        IDeviceGroup this[string stName] { get; }

        IDeviceGroup this[int index] { get; }

        IDeviceGroup Add(string stName);

        bool Remove(string stName);

        void Clear();
    }
}
