// Stand-in for the host platform: the message storage: collects messages by category. A category
// is known by its type, as the host creates a new category object each time one is asked for.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{49AE859F-0323-4FFE-8CD9-A04F23A164DF}")]
    [SystemInterface("_3S.ElreVia.Core.Messages.IMessageStorage")]
    public class MessageStorage : IMessageStorage3
    {
        private readonly Dictionary<Type, List<IMessage>> _messages = new Dictionary<Type, List<IMessage>>();

        public void AddMessage(IMessageCategory category, IMessage message)
        {
            if (category == null)
                throw new ArgumentNullException(nameof(category));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            lock (_messages)
            {
                if (!_messages.TryGetValue(category.GetType(), out List<IMessage> list))
                    _messages[category.GetType()] = list = new List<IMessage>();
                list.Add(message);
            }
        }

        public IMessage[] GetMessages(IMessageCategory category)
        {
            if (category == null)
                throw new ArgumentNullException(nameof(category));
            lock (_messages)
                return _messages.TryGetValue(category.GetType(), out List<IMessage> list) ? list.ToArray() : new IMessage[0];
        }
    }
}
