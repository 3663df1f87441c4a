// Stand-in for the maker's comms server library: how a diagnostic request reads its attributes.
namespace FenveZa.CommsServer
{
    public enum T_DIAGNOSTIC_MODE
    {
        DIAGNOSTIC_PEEK,
        DIAGNOSTIC_RESET,
        DIAGNOSTIC_GET_DATA,
        DIAGNOSTIC_MODE_SUMMARY,
    }
}
