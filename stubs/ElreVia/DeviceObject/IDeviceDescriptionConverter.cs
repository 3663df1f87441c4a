// Stand-in for the host platform: converts one file of another format into device descriptions.
using System.IO;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverter
    {
        /// <summary>Reads the file; false when it cannot be converted.</summary>
        bool Import(Stream stream, string stStreamName);

        int DeviceDescriptionCount { get; }

        /// <summary>Writes the description with the index to the stream.</summary>
        string GetDeviceDescription(int nIndex, Stream stream);
    }
}
