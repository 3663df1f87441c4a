// Stand-in for the maker's comms server library: the attributes a diagnostic request asks for.
namespace FenveZa.CommsServer
{
    public enum T_DIAGNOSTIC_ATTRIBUTE
    {
        FILE_SYSTEM_TOTAL_USAGE,
        SYSTEM_STATUS,
        DIAGNOSTIC_ATTRIBUTE_BYTES_OF_MEMORY_TOO_LITTLE,
    }
}
