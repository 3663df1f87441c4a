// Stand-in for the host platform: called after messages were removed from the message storage.
namespace _3S.ElreVia.Core.Messages
{
    public delegate void MessagesRemovedEventHandler(object sender, MessagesRemovedEventArgs e);
}
