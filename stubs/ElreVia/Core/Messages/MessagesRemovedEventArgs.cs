// Stand-in for the host platform: the messages that were removed from the message storage.
using System;

namespace _3S.ElreVia.Core.Messages
{
    public class MessagesRemovedEventArgs : EventArgs
    {
        public MessagesRemovedEventArgs(IMessage[] messages)
        {
            Messages = messages;
        }

        public IMessage[] Messages { get; }
    }
}
