// Stand-in for the host platform: the severity of a message.
using System;

namespace _3S.ElreVia.Core.Messages
{
    [Flags]
    public enum Severity
    {
        Error = 1,
        Warning = 2,
    }
}
