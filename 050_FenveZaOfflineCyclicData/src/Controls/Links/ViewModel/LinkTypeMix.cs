namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// Selects which kinds of RX links are merged into a device's value.
    /// </summary>
    public enum LinkTypeMix
    {
        /// <summary>
        /// A merged value from any and all Parameter/Process RX links for this device
        /// </summary>
        NonSynchronous,

        /// <summary>
        /// A merged value from any and all Cyclic RX links for this device
        /// </summary>
        Synchronous,

        /// <summary>
        /// A merged value from ALL RX links for this device, cyclic and non-cyclic
        /// </summary>
        Both
    }
}
