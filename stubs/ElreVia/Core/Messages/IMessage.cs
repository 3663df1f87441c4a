// Stand-in for the host platform: a message of the message storage and where it points.
using System;

namespace _3S.ElreVia.Core.Messages
{
    public interface IMessage
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        long Position { get; }

        short PositionOffset { get; }

        short Length { get; }

        string Text { get; }

        Severity Severity { get; }
    }
}
