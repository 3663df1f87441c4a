/*
 * Imports source code from a drive image byte array into a device within a project, returning a
 * bool.
 */
using _3S.ElreVia.DeviceObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SourceCodeTransfer
{
    public interface ISourceCodeImporter
    {
        bool ImportToDevice(int nProjectHandle, IDeviceObject device, byte[] driveImage);
    }
}
