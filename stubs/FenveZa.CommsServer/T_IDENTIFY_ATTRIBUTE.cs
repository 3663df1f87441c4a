// Stand-in for the maker's comms server library: the attribute an identify request asks a device for.
namespace FenveZa.CommsServer
{
    public enum T_IDENTIFY_ATTRIBUTE
    {
        PRODUCT_STRING,
        /// <summary>The versions of the device's parts, "key=value;…" (the firmware: "fw=V01.02.03.04").</summary>
        IA_PROD_VERSION_SUMMARY,
        PHYS_FIRMWARE_VERSION,
        IDENTIFY_ATTRIBUTE_VERSION_INFORMATION,
        DEVICE_OPTION_VERSION,
        IDENTIFY_ATTRIBUTE_DATE_VERSION_SERIAL,
        IDENTIFY_ATTRIBUTE_RESTRICTED_DATA,
        /// <summary>The device's id (its product).</summary>
        DEVICE_ID,
        /// <summary>The kind of device (T_IDENTIFY_CATEGORY).</summary>
        Category,
        // The names 024's DUP online services use: the node's name (its product string) and its version summary.
        IdentifyByte = PRODUCT_STRING,
        IdentifyVersion = IA_PROD_VERSION_SUMMARY,
    }
}
