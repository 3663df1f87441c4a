// Stand-in for the host platform: the message storage: collects messages by category. A category
// is known by its type, as the host creates a new category object each time one is asked for.
using System;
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

        public event MessageEventHandler MessageAdded;

        public void AddMessage(IMessageCategory category, IMessage message)
        {
            if (category == null)
                throw new ArgumentNullException(nameof(category));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            lock (_messages)
                _messages.Add(new KeyValuePair<IMessageCategory, IMessage>(category, message));
            MessageAdded?.Invoke(category, message);
        }

        /// <summary>The messages of the category; all messages for null.</summary>
        public IMessage[] GetMessages(IMessageCategory category)
        {
            lock (_messages)
                return _messages.Where(m => category == null || m.Key.GetType() == category.GetType()).Select(m => m.Value).ToArray();
        }

        public IMessage[] GetMessages(IMessageCategory category, Severity severity) => GetMessages(category).Where(m => m.Severity == severity).ToArray();

        public void ClearMessages(IMessageCategory category)
        {
            RemoveMessages(category, m => true);
            MessagesCleared?.Invoke(category);
        }

        public event MessagesClearedEventHandler MessagesCleared;

        public void RemoveMessages(IMessageCategory category, Predicate<IMessage> match)
        {
            IMessage[] removed;
            lock (_messages)
            {
                removed = _messages.Where(m => m.Key.GetType() == category.GetType() && match(m.Value)).Select(m => m.Value).ToArray();
                _messages.RemoveAll(m => m.Key.GetType() == category.GetType() && match(m.Value));
            }
            if (removed.Length > 0)
                MessagesRemoved?.Invoke(this, new MessagesRemovedEventArgs(removed));
        }

        public event MessagesRemovedEventHandler MessagesRemoved;
    }
}
