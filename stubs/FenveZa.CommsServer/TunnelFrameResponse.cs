// Stand-in for the maker's comms server library: the answer frame of a tunnelled request.
namespace FenveZa.CommsServer
{
    public class TunnelFrameResponse
    {
        /// <summary>The frame's bytes, as the device answered them.</summary>
        public byte[] Bytes { get; set; }
    }
}
