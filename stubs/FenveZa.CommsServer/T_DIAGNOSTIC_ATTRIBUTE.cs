// Stand-in for the maker's comms server library: the attributes a diagnostic request asks for.
namespace FenveZa.CommsServer
{
    public enum T_DIAGNOSTIC_ATTRIBUTE
    {
        FILE_SYSTEM_TOTAL_USAGE,
        SYSTEM_STATUS,
    }
}
