namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Enumerates all possible hardware versions for all valid drives.
    /// </summary>
    public enum HardwareIdentifier
    {
        /// <summary>
        /// GT8 Smart Head SI valid as of FW18.11.03.01
        /// </summary>
        GT8_SH,

        /// <summary>
        /// Digitax SH SI valid as of FW01.72.00.02
        /// </summary>
        Digitax_SH,

        /// <summary>
        /// Elevator System valid as of FW01.72.00.02
        /// </summary>
        Olympian,

        /// <summary>
        /// GT8 ARM valid as of FW02.03.00.00
        /// </summary>
        GT8_ARM,

        /// <summary>
        /// Digitax ARM valid as of FW01.57.00.00
        /// </summary>
        Digitax_ARM,

        /// <summary>
        /// All other valid device types not specified above
        ///   AFE
        ///   Easy Start
        ///   Jaguar
        ///   Falcon
        ///   Fusion
        ///   FXMP25
        ///   Fencible
        ///   Fastrac
        ///   Dedicated Converter
        ///   Mentor II
        ///   Axon Cha
        /// </summary>
        Other,

        /// <summary>
        /// Unable to be identified:
        /// </summary>
        Unknown,
        
        /// <summary>
        /// GT8 Smart Head SI valid as of FW18.11.03.01
        /// </summary>
        GT8_All_SH,

        /// <summary>
        /// GT8 Smart Head SI valid as of FW18.11.03.01
        /// </summary>
        GT8_All_ARM,

        /// <summary>
        /// Returned when there is no hardware identifier info available - this will always imply something has gone wrong elsewhere
        /// </summary>
        Null,
        // The hardware revisions a GT8 reports online (045's hardware compatibility check).
        Unspecified,
        Rev_1,
        // The hardware versions 024's compatibility helper reads from a drive's comms option code.
        NotChecked,
        V1V01,
        V1V13,
        V1V15,
        V1V16,
        V2,
        UnknownVersion,
        UnknownVersionLT5,
        UnknownVersionGT5
    }
}
