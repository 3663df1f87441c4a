// Stand-in for the host platform: validates the TLS certificate of a device.

namespace _3S.ElreVia.Core.Security
{
    public interface ITlsCommunicationValidator
    {
    }
}
