namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// Defined by DT015658 in the whitepaper (Basic Synchronisation Status)
    /// </summary>
    public enum SyncStatus
    {
        /// <summary>
        /// Synchronised is 0, so a default value reads as synchronised.
        /// </summary>
        Synchronised = 0,

        NotSynchronised = 1
    }
}
