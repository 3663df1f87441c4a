// Stand-in for the host platform: the state of a certificate operation on a device.

namespace _3S.ElreVia.Core.Online
{
    public enum OnlineX509CertStates
    {
        NotAvailable,
        InProgress,
        IsOk
    }
}
