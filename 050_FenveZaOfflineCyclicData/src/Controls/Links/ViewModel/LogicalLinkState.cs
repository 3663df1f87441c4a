namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// The enumaration of possible logical link statuses.
    /// </summary>
    public enum LogicalLinkState
    {
        /// <summary>
        /// Ordered from no information to most severe.
        /// </summary>
        Unknown,

        Ok,

        Warning,

        Error
    }
}
