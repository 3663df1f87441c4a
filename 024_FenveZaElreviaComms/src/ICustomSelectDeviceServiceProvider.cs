using _3S.ElreVia.Core.Online;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// A plug-in that brings its own select-device service (the dialog that picks the device to
    /// connect to); the online commands use it when exactly one plug-in offers one.
    /// </summary>
    public interface ICustomSelectDeviceServiceProvider
    {
        ISelectDeviceService GetCustomSelectDeviceService();
    }
}
