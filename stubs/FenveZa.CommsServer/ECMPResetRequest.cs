// Stand-in for the maker's comms server library: a request to reset a drive.
namespace FenveZa.CommsServer
{
    public class ECMPResetRequest : ECMPUserRequest
    {
        public ECMPResetRequest(ResetType type)
        {
            Type = type;
        }

        public ResetType Type { get; }
    }
}
