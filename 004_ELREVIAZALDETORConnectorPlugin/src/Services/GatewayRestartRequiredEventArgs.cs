/*
 * Event data raised when a gateway needs a restart, carrying the affected online device and a
 * Restarted flag.
 */
using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Core.Online;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class GatewayRestartRequiredEventArgs : System.EventArgs
    {
        public bool Restarted { get; set; }

        /// <summary>
        /// Device identification.
        /// </summary>
        public IOnlineDevice5 Device { get; set; }
    }
}
