namespace FenveZa.ElreVia.Comms.Firmware
{
    /// <summary>
    /// FW revision string format:
    /// Expected required data format is:
    ///  "FW=01.21.01.00;IM=149;BL=1.00.161.0"
    /// </summary>
    public enum VersionSubStringIdentifier
    {
        /// <summary>
        /// The rest of the string relates to the firmware version.
        /// </summary>
        Firmware,

        /// <summary>
        /// The rest of the string relates to the image version.
        /// </summary>
        Image,

        /// <summary>
        /// The rest of the string relates to the boot loader version.
        /// </summary>
        BootLoader
    }
}
