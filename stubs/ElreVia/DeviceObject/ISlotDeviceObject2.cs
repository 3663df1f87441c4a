// Stand-in for the host platform: one version of the SlotDeviceObject interface (whether a device is plugged).
namespace _3S.ElreVia.DeviceObject
{
    public interface ISlotDeviceObject2 : ISlotDeviceObject
    {
        bool HasDevice { get; }
    }
}
