// Stand-in for the host platform: a device parameter (version 18 of the interface).
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameter18 : IParameter16
    {
        /// <summary>The device whose connector holds the parameter.</summary>
        IDeviceObject GetAssociatedDeviceObject { get; }
    }
}
