// Stand-in for the host platform: scans a bus for devices on behalf of a device editor.
namespace _3S.ElreVia.DeviceScan
{
    public interface ICustomScanService
    {
    }
}
