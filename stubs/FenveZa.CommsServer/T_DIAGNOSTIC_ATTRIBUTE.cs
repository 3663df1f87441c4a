// Stand-in for the maker's comms server library: the attributes a diagnostic request asks for.
namespace FenveZa.CommsServer
{
    public enum T_DIAGNOSTIC_ATTRIBUTE
    {
        FILE_SYSTEM_TOTAL_USAGE,
        SYSTEM_STATUS,
        DIAGNOSTIC_ATTRIBUTE_BYTES_OF_MEMORY_TOO_LITTLE,
        DIAGNOSTIC_ATTRIBUTE_APP_CORE_USAGE_PERCENTAGE,
        DIAGNOSTIC_ATTRIBUTE_BYTES_OF_MEMORY_REMAINING,
        DIAGNOSTIC_ATTRIBUTE_DTS_PER_SEC,
        DIAGNOSTIC_ATTRIBUTE_TICK,
    }
}
