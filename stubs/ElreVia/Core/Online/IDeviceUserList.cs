// Stand-in for the host platform: the users of a device.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceUserList : IEnumerable<IDeviceUser>
    {
        int Count { get; }

        DeviceUserManagementFlags Flags { get; }

        IDeviceUser this[string stName] { get; }

        IDeviceUser this[int index] { get; }

        IDeviceUser Add(string stName);

        bool Remove(string stName);

        void Clear();
    }
}
