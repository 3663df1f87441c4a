// Stand-in for the host platform: a service request to a device, as its writer hands it to the device.

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceWriter
    {
        /// <summary>Writes the request as the device receives it: its header, then its content.</summary>
        void WriteTo(System.IO.BinaryWriter writer);
    }
}
