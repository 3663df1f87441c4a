// Stand-in for the host platform: the connection to a device (or its application) could not be had.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class OnlineConnectionException : Exception
    {
        public OnlineConnectionException()
            : base("No online connection.")
        {
        }

        public OnlineConnectionException(string message)
            : base(message)
        {
        }
    }
}
