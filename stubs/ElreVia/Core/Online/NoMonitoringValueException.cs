// Stand-in for the host platform: a monitored value read before the device has sent one.
using System;

namespace _3S.ElreVia.Core.Online
{
    public class NoMonitoringValueException : Exception
    {
        public NoMonitoringValueException(string message) : base(message)
        {
        }
    }
}
