// Stand-in for the host platform: a message of the compiler about a POU.
using System;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    public class CompilerMessage : IMessage
    {
        public CompilerMessage(Severity severity, string stText)
        {
            Severity = severity;
            Text = stText;
        }

        public int ProjectHandle => -1;

        public Guid ObjectGuid => Guid.Empty;

        public long Position => -1;

        public short PositionOffset => 0;

        public short Length => 0;

        public string Text { get; }

        public Severity Severity { get; }
    }
}
