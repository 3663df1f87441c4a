// Stand-in for the host platform: the core message-service namespace. Parts import it, but none calls a type from
// it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.Core.MessageService
{
    internal static class MessageServiceNamespace
    {
    }
}
