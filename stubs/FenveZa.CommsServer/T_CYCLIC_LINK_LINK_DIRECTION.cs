// Stand-in for the maker's comms server library: the direction of a cyclic link on a drive (from it: sent; to it: received).
namespace FenveZa.CommsServer
{
    public enum T_CYCLIC_LINK_LINK_DIRECTION
    {
        CLLD_FROM = 0,
        CLLD_TO = 1,
        LINK_DIRECTION_TX = CLLD_FROM,
        LINK_DIRECTION_RX = CLLD_TO,
        TX_DIRECTION = CLLD_FROM,
        RX_DIRECTION = CLLD_TO,
        CYCLIC_LINK_LINK_TX = CLLD_FROM,
        CYCLIC_LINK_LINK_RX = CLLD_TO,
    }
}
