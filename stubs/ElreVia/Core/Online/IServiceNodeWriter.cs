// Stand-in for the host platform: a service request that writes itself (header and tags) for the channel to a device.
using System.IO;

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceNodeWriter
    {
        void WriteTo(BinaryWriter writer);
    }
}
