// Stand-in for the host platform: called after the messages of a category were cleared.
namespace _3S.ElreVia.Core.Messages
{
    public delegate void MessagesClearedEventHandler(IMessageCategory category);
}
