// Stand-in for the host platform: the message-storage namespace. Parts import it, but none calls a type from
// it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.Core.MessageStorage
{
    internal static class MessageStorageNamespace
    {
    }
}
