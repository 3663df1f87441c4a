using System;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>Thrown when the device at the address cannot be contacted.</summary>
    public class InvalidDeviceAddress : Exception
    {
        public InvalidDeviceAddress(string message) : base(message)
        {
        }
    }
}
