// Stand-in for the maker's comms server library: how a parameter id's slot is read.
namespace FenveZa.CommsServer
{
    public enum T_PARAMETER_ADDRESSING_SCHEME
    {
        PARAM_ADDR_SLOT_ID,
        PARAM_ADDR_RELATIVE_OPTION_SLOT_ID,
    }
}
