namespace FenveZa.OfflineCyclicDataInterfaces.Python.Devices
{
    /// <summary>
    /// A real-time Ethernet device that is not a coupler, as scripts see it: the device members alone.
    /// </summary>
    public interface IScriptLinkDevice : IScriptDevice
    {
    }
}
