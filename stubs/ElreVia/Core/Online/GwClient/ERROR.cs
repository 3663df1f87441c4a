// Stand-in for the host platform: the result codes of the gateway client.

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public enum ERROR : uint
    {
        ADSERR_NOERR = 0,
        Ok = 0,
        RTSERR_TIMEOUT = 5,
        RTSERR_NONETWORKID = 6,
        ADSERR_NONETWORKID = 7,
        RTSERR_NOROUTE = 8,
        RTSERR_MSGSIZE = 9,
        RTSERR_INVALIDPKG = 10,
        RTSERR_INVALIDPROTOCOLID = 11,
        CMPERR_CHECKSUM_ERROR = 12,
        ADSERR_DEVICE_CLIENTUNKNOWN = 13,
        ADSERR_DEVICE_INVALIDSTATE = 14,
        ADSERR_DEVICE_NOTINITIALIZED = 15,
        ADSERR_DEVICE_NOTLOADED = 16,
        ADSERR_DEVICE_NOTREADY = 17,
        ADSERR_DEVICE_NOTRUNNING = 18,
        ADSERR_DEVICE_TARGET = 19,
        SAGERR_ROUTER_NOT_CONNECTED = 20,
        SAGERR_WRONG_CHECKSUM = 21,
        SAGERR_WRONG_SESSION = 22,
        TLSERR_BACKEND = 23,
        TLSERR_CERT_INIT = 24,
        TLSERR_CERT_VERIFY = 25,
        TLSERR_HANDSHAKE = 26,
        TLSERR_OPENSSL = 27,
        TLSERR_X509_INIT = 28,
        TLSERR_X509_STATUS = 29,
        TLSERR_X509_VERIFY = 30,
    }
}
