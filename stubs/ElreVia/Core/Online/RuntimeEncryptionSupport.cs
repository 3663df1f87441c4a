// Stand-in for the host platform: whether a runtime encrypts its communication.

namespace _3S.ElreVia.Core.Online
{
    public enum RuntimeEncryptionSupport
    {
        RuntimeEncryptionSupportNone,
        RuntimeEncryptionSupportAvailable,
        RuntimeEncryptionSupportRequired
    }
}
