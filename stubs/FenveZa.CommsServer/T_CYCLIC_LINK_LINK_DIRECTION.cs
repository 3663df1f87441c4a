// Stand-in for the maker's comms server library: the direction of a cyclic link on a drive (from it: sent; to it: received).
namespace FenveZa.CommsServer
{
    public enum T_CYCLIC_LINK_LINK_DIRECTION
    {
        CLLD_FROM = 0,
        CLLD_TO = 1,
        // The SML file's names are inverted relative to the link's (052 SmlFileHandler: a read-only link is sent as TX).
        LINK_DIRECTION_TX = CLLD_TO,
        LINK_DIRECTION_RX = CLLD_FROM,
        TX_DIRECTION = CLLD_FROM,
        RX_DIRECTION = CLLD_TO,
        CYCLIC_LINK_LINK_TX = CLLD_FROM,
        CYCLIC_LINK_LINK_RX = CLLD_TO,
    }
}
