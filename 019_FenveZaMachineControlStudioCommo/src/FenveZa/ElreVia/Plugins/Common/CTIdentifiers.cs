namespace FenveZa.ElreVia.Plugins.Common
{
    /// <summary>
    /// Names that identify the product. Written from its callers (captions of dialogs and progress
    /// windows, the about box).
    /// </summary>
    public static class CTIdentifiers
    {
        public const string ProductName = "Machine Control Studio";

        /// <summary>
        /// The interface of a drive's own connector (016's drive properties page).
        /// </summary>
        public const string DriveConnectorInterface = "FenveZa.Drive";

        /// <summary>The vendor's part of a device id (the upper 16 bits, vendor 1060); the product number is ORed into the lower half.</summary>
        public const uint FenveZaVendorID = 0x10600000;

        /// <summary>The device type of the drives and their option modules (024's online services report it for a drive).</summary>
        public const uint DeviceTypeID = 4096;

        /// <summary>The interface of a drive's option slot connector (the connector names' MCi).</summary>
        public static string OptionModuleConnectorInterface => MachineControlStudio.Common.Identifiers.ConnectorIdentifiers.MCi;

        /// <summary>The interface of a drive's factory-fit (onboard) option module connector.</summary>
        public static string FFOptionModuleConnectorInterface => MachineControlStudio.Common.Identifiers.ConnectorIdentifiers.MCi_FactoryFit;
    }
}
