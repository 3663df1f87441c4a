namespace FenveZa.OfflineCyclicData.Tabs.Status
{
    /// <summary>
    /// Tab status selector
    /// </summary>
    public enum TabStatus
    {
        /// <summary>
        /// Ordered from no status to most severe.
        /// </summary>
        None,
        Info,
        Warning,
        Error
    }
}
