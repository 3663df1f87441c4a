// Stand-in for the host platform: a device in the project tree.
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject : IObject
    {
        IDeviceIdentification DeviceIdentification { get; }

        /// <summary>The description of the device from its device description file.</summary>
        IDeviceInfo DeviceInfo { get; }

        /// <summary>The device's connectors, as its device description defines them.</summary>
        IConnectorCollection Connectors { get; }

        /// <summary>A disabled device stays in the project but takes no part in the bus.</summary>
        bool Disable { get; set; }

        /// <summary>Whether the device is excluded (left out of the configuration).</summary>
        bool Exclude { get; }

        ICommunicationSettings CommunicationSettings { get; }

        /// <summary>Whether the host may connect to the device itself (it has its own communication settings).</summary>
        bool AllowsDirectCommunication { get; }
        /// <summary>The interfaces of the devices that may be inserted below this one at the position.</summary>
        string[] GetPossibleInterfacesForInsert(int nInsertPosition);
    }
}
