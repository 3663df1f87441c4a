// Stand-in for the host platform: a slot that a connector of a device's description declares (its
// Slot element and count), as an object below the device (added by DeviceObjectFactory). Empty, it
// is a device of type 0 without connectors; a module plugged into it (PlugDeviceCommand) makes it a
// device of that module's identification, which is then the slot's device.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4A028030-1F47-4B18-9828-F84F39851CCA}")]
    public class SlotDeviceObject : DeviceObject, ISlotDeviceObject2
    {
        public SlotDeviceObject()
            : base(0, string.Empty, string.Empty)
        {
        }

        public bool HasDevice => DeviceIdentification.Type != 0;

        public IDeviceObject GetDeviceObject() => HasDevice ? this : null;
    }
}
