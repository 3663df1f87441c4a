using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The service with the ramp of a drive.
    /// </summary>
    public interface IStaticSoftMotionEditor4 : IStaticSoftMotionEditor3
    {
        EAxisRampType GetRampType(IDeviceObject smDevice);
    }
}
