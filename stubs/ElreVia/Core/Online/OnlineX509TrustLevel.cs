// Stand-in for the host platform: the certificate store of a device.

namespace _3S.ElreVia.Core.Online
{
    public enum OnlineX509TrustLevel
    {
        Server,
        Client
    }
}
