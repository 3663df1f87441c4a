// Stand-in for the host platform: raised when the message storage gets a message.
namespace _3S.ElreVia.Core.Messages
{
    public delegate void MessageEventHandler(IMessageCategory category, IMessage message);
}
