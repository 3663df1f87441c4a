// Stand-in for the host platform: one version of the MessageStorage interface.
namespace _3S.ElreVia.Core.Messages
{
    public interface IMessageStorage3 : IMessageStorage
    {

        event MessagesClearedEventHandler MessagesCleared;

        event MessagesRemovedEventHandler MessagesRemoved;
    }
}
