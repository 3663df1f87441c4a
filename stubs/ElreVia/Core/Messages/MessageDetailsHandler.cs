// Stand-in for the host platform: shows the details of a message.

namespace _3S.ElreVia.Core.Messages
{
    public delegate void MessageDetailsHandler(IMessage message, object data);
}
