// Stand-in for the maker's comms server library: a device's answer to an identify request.
namespace FenveZa.CommsServer
{
    public class ECMPIdentifyResponse
    {
        /// <summary>The value of the attribute asked for (the product string).</summary>
        public string AttributeData { get; set; }

        /// <summary>The CANopen device profile the device follows (401: I/O modules); 0 for none.</summary>
        public int CANopenProfileId { get; set; }
    }
}
