// Stand-in for the host platform: an online event about an object (an application).
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineEventArgs : EventArgs
    {
        public OnlineEventArgs(Guid guidObject)
        {
            GuidObject = guidObject;
        }

        public Guid GuidObject { get; }
    }
}
