// Stand-in for the host platform: the plain base of a message kept in the message storage.
using System;

namespace _3S.ElreVia.Utilities
{
    public class MessageStorageMessage
    {
        public MessageStorageMessage(int nProjectHandle, Guid objectGuid, string stText, int nSeverity, short sLength, long lPosition, short sPositionOffset)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Text = stText;
            SeverityInt = nSeverity;
            Length = sLength;
            Position = lPosition;
            PositionOffset = sPositionOffset;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public string Text { get; }

        public int SeverityInt { get; }

        public short Length { get; }

        public long Position { get; }

        public short PositionOffset { get; }
    }
}
