namespace FenveZa.OfflineCyclicData.ViewModel.Tooltips
{
    /// <summary>
    /// Which status indicator to show on the tool tip graph
    /// </summary>
    public enum IndicatorLevel
    {
        /// <summary>
        /// None to show
        /// </summary>
        None,

        /// <summary>
        /// Good
        /// </summary>
        Good,

        /// <summary>
        /// Warning
        /// </summary>
        Warning,

        /// <summary>
        /// Error
        /// </summary>
        Error,

        /// <summary>
        /// Info
        /// </summary>
        Info,

        /// <summary>
        /// No graph to show
        /// </summary>
        NoStatus
    };
}
