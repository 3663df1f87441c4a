namespace FenveZa.OfflineCyclicData.Properties
{
    /// <summary>
    /// Texts of the link canvas.
    /// </summary>
    internal static class LinkControlResources
    {
        /// <summary>Shown on the link canvas while it has no devices.</summary>
        internal const string DefaultPlaceholderText = "No devices in this section.";
    }
}
