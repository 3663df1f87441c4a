// Stand-in for the host platform: makes converters that turn device description files of another
// format into the host's device descriptions (offered in the device repository's install dialog).
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverterFactory
    {
        string Name { get; }

        /// <summary>The file dialog's filter of the files the converter reads, e.g. "GSD files (*.gsd)|*.gsd".</summary>
        string FileFilter { get; }

        IDeviceDescriptionConverter Create();
    }
}
