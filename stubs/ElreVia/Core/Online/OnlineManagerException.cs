// Stand-in for the host platform: an online operation failed.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineManagerException : Exception
    {
        public OnlineManagerException(string stMessage) : base(stMessage)
        {
        }
    }
}
