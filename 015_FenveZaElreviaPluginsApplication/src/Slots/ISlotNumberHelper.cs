/*
 * Returns an int slot number from either a device object or a meta object.
 */
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots
{
    public interface ISlotNumberHelper
    {
        int GetSlotNumber(IDeviceObject device);

        int GetSlotNumber(IMetaObject meta);
    }
}
