// Stand-in for the maker's comms server library: how a parameter is addressed (menu and parameter, slot, menu and parameter, or a CANopen index and sub-index).
namespace FenveZa.CommsServer
{
    public enum T_PARAMETER_ADDRESSING_SCHEME
    {
        Cia402,
        IEC,
        CanOpen,
        PARAM_ADDR_SLOT_ID,
        PARAM_ADDR_RELATIVE_OPTION_SLOT_ID,
    }
}
