// Stand-in for the host platform: an online event with its cause and data.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineEventArgs2 : OnlineEventArgs
    {
        public OnlineEventArgs2(Guid guidObject, OnlineEventCause cause, object data) : base(guidObject)
        {
            Cause = cause;
            Data = data;
        }

        public OnlineEventCause Cause { get; }

        public object Data { get; }
    }
}
