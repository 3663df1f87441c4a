// Stand-in for the maker's comms server library: the attribute an identify request asks a device for.
namespace FenveZa.CommsServer
{
    public enum T_IDENTIFY_ATTRIBUTE
    {
        PRODUCT_STRING,
        PHYS_FIRMWARE_VERSION,
        IDENTIFY_ATTRIBUTE_VERSION_INFORMATION,
    }
}
