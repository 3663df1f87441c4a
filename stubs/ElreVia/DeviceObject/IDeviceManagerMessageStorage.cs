// Stand-in for the host platform: the device manager keeps the messages of a device, by its I/O
// application, device and the plug-in's message source.
using System;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceManagerMessageStorage
    {
        void AddMessage(Guid ioApplicationGuid, Guid deviceGuid, Guid sourceGuid, IMessage message);

        void ClearMessages(Guid ioApplicationGuid, Guid deviceGuid, Guid sourceGuid);
    }
}
