// Stand-in for the maker's comms server library: the status a drive answers to a cyclic-link request.
namespace FenveZa.CommsServer
{
    public enum T_CYCLIC_LINK_STATUS
    {
        CYCLIC_LINK_STATUS_OK = 0,
        CYCLIC_LINK_STATUS_INFORMATION = 1,
        CYCLIC_LINK_STATUS_MAPPING_DOES_NOT_EXIST = 2,
        CYCLIC_LINK_STATUS_MAPPING_IS_READ_ONLY = 3,
        CYCLIC_LINK_STATUS_MAX_MAPPINGS_FULLY_EXCEEDED = 4,
        T_NOT_SUPPORTED = 0xFE,
        T_TIMEOUT = 0xFF
    }
}
