// Stand-in for the host platform: how a device is reached online.
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceObject
{
    public interface ICommunicationSettings
    {
        /// <summary>The address of the device; null while none is set.</summary>
        IDeviceAddress Address { get; }
    }
}
