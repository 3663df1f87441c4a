namespace FenveZa.ElreVia.Comms.CustomCommands.SourceUpload
{
    /// <summary>
    /// What the source transfer commands share between a command and the transfer it starts.
    /// </summary>
    internal static class SourceDownloadHelper
    {
        /// <summary>
        /// True while a transfer picks its device itself (an MCi through the drives' select-device service, or the
        /// project's device) instead of the host's own source transfer.
        /// </summary>
        internal static bool UseFenveZaSelectDeviceProvider { get; set; }
    }
}
