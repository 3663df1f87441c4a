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

        /// <summary>
        /// The interface of a drive's connector that takes option modules in its slots (one adapter
        /// a slot; 035's device-update filter).
        /// </summary>
        public const string OptionModuleConnectorInterface = "FenveZa.OptionModule";
    }
}
