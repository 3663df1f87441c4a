// Stand-in for the host platform: an online event that its handlers may cancel, with the variables it is about.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs2 : OnlineCancelEventArgs
    {
        public OnlineCancelEventArgs2(Guid objectGuid, object source) : base(objectGuid)
        {
        }
    }
}
