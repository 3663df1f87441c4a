// Stand-in for the maker's comms server library: the base of the ECMP requests a comms user sends to a drive.
namespace FenveZa.CommsServer
{
    public abstract class ECMPUserRequest
    {
        /// <summary>What the sender keeps with the request (a status file's answer gives it back).</summary>
        public object Tag { get; set; }
    }
}
