// Stand-in for the host platform: a device that sits in a slot of its parent device.
namespace _3S.ElreVia.DeviceObject
{
    public interface ISlotDeviceObject : IDeviceObject
    {
        /// <summary>The device that the slot belongs to.</summary>
        IDeviceObject GetDeviceObject();
    }
}
