// Stand-in for the maker's comms server library: the state of a device's PLC program.
namespace FenveZa.CommsServer
{
    public class ECMPProgramStatusResponse : ECMPUserResponse
    {
        public int ProgramStatus { get; set; }
    }
}
