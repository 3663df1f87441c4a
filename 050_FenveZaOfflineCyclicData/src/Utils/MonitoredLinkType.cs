namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// Web Link "Type".
    /// </summary>
    public enum MonitoredLinkType
    {
        /// <summary>
        /// Drive RX.
        /// </summary>
        RX,

        /// <summary>
        /// Drive TX.
        /// </summary>
        TX,

        /// <summary>
        /// Special (used by FB driven links).
        /// </summary>
        SPECIAL
    };
}
