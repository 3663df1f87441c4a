// Stand-in for the maker's comms server library: asks a device to reset, in one of its ways.
namespace FenveZa.CommsServer
{
    public class ECMPResetRequest : ECMPUserRequest
    {
        public ECMPResetRequest(ResetType resetType)
        {
            ResetType = resetType;
        }

        public ECMPResetRequest()
        {
        }

        public ResetType ResetType { get; set; }

        /// <summary>The kind of the reset (as ResetType).</summary>
        public ResetType Type => ResetType;
    }
}
