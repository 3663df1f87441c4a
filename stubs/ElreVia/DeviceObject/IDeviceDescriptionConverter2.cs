// Stand-in for the host platform: a device description converter that cleans up after an import.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverter2 : IDeviceDescriptionConverter
    {
        /// <summary>Removes what the import left (temporary files) once its descriptions are installed.</summary>
        void CleanUp();
    }
}
