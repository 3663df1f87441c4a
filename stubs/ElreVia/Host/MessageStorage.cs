// Stand-in for the host platform: the message storage: collects messages by category.
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{49AE859F-0323-4FFE-8CD9-A04F23A164DF}")]
    [SystemInterface("_3S.ElreVia.Core.Messages.IMessageStorage")]
    public class MessageStorage : IMessageStorage3
    {
        private readonly List<KeyValuePair<IMessageCategory, IMessage>> _messages = new List<KeyValuePair<IMessageCategory, IMessage>>();

        public void AddMessage(IMessageCategory category, IMessage message) => _messages.Add(new KeyValuePair<IMessageCategory, IMessage>(category, message));

        public IMessage[] GetMessages(IMessageCategory category) => _messages.Where(m => category == null || m.Key == category).Select(m => m.Value).ToArray();
    }
}
