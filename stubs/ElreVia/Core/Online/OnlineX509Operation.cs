// Stand-in for the host platform: a certificate operation on a device.

namespace _3S.ElreVia.Core.Online
{
    public enum OnlineX509Operation
    {
        CreateCert
    }
}
