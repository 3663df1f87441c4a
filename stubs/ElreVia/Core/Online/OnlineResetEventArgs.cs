// Stand-in for the host platform: an application was reset (how).
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineResetEventArgs : OnlineEventArgs
    {
        public OnlineResetEventArgs(Guid applicationGuid, ResetOption option) : base(applicationGuid)
        {
            ResetOption = option;
        }

        public ResetOption ResetOption { get; }
    }
}
