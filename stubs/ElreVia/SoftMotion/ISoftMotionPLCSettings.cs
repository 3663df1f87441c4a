// Stand-in for the host platform: the SoftMotion settings of a controller.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.SoftMotion
{
    public interface ISoftMotionPLCSettings
    {
        /// <summary>True when SoftMotion is switched off for the controller (a device at the top of the device tree).</summary>
        bool IsSoftMotionDisabled(IDeviceObject5 device);
    }
}
