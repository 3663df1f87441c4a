using System;

namespace FenveZa.ElreVia.Comms.Exceptions
{
    /// <summary>
    /// Thrown when a connection to a device cannot be made: the comms user does not start, or the
    /// device does not answer the first request.
    /// </summary>
    public class DeviceConnectFailedException : Exception
    {
        public DeviceConnectFailedException(string message) : base(message)
        {
        }
    }
}
