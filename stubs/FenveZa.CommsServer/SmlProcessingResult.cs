// Stand-in for the maker's comms server library: how a drive's SML status file parsed.
namespace FenveZa.CommsServer
{
    public enum SmlProcessingResult
    {
        OK,
        PROCESSING_SUCCESS = OK,
        ChunkFail
    }
}
