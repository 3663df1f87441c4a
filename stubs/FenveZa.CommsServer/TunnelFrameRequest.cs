// Stand-in for the maker's comms server library: a request frame tunnelled to a device.
namespace FenveZa.CommsServer
{
    public class TunnelFrameRequest
    {
        /// <summary>The frame's bytes, as the device is to receive them.</summary>
        public byte[] Bytes { get; set; }

        /// <summary>Whether the answer is checked before it is handed on.</summary>
        public bool CheckOutput { get; set; }

        /// <summary>The time (ms) to wait for the answer, instead of the user's own.</summary>
        public int OverridingTimeout { get; set; }
    }
}
