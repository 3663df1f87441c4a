// Stand-in for the host platform: a device connection with file transfer and directory functions.
using System.IO;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice3 : IOnlineDevice
    {
        void WriteVariables(IOnlineVarRef[] variables);
        IDirectoryFunctionService CreateDirFunctionService();

        /// <summary>Connects for the user (a service), unless already connected for another.</summary>
        void SharedConnect(object user);

        void SharedDisconnect(object user);

        /// <summary>A job that reads the device file into the stream.</summary>
        IFileUpload CreateFileUpload(Stream stream, string stFileNameOnDevice);

        /// <summary>A job that writes the stream to the device file.</summary>
        IFileDownload CreateFileDownload(Stream stream, string stFileNameOnDevice);
    }
}
