// Stand-in for the host platform: one version of the DeviceObject interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject3 : IDeviceObject2
    {
        /// <summary>An iterator over the IO tree that starts at the device.</summary>
        IIoModuleIterator CreateModuleIterator();
    }
}
