// Stand-in for the host platform: the message storage: collects messages by category.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{49AE859F-0323-4FFE-8CD9-A04F23A164DF}")]
    [SystemInterface("_3S.ElreVia.Core.Messages.IMessageStorage")]
    public class MessageStorage : IMessageStorage3
    {
    }
}
