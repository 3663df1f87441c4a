// Stand-in for the host platform: one version of the MessageStorage interface.
using System;

namespace _3S.ElreVia.Core.Messages
{
    public interface IMessageStorage
    {
        event MessageEventHandler MessageAdded;

        void AddMessage(IMessageCategory category, IMessage message);

        IMessage[] GetMessages(IMessageCategory category);

        IMessage[] GetMessages(IMessageCategory category, Severity severity);

        void ClearMessages(IMessageCategory category);

        void RemoveMessages(IMessageCategory category, Predicate<IMessage> match);
    }
}
