// Stand-in for the host platform: the description of a device, in the version that callers ask for
// its categories through.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceInfo4 : IDeviceInfo
    {
        /// <summary>The name a new device of the description gets.</summary>
        string DefaultInstanceName { get; }
    }
}
