namespace FenveZa.OfflineCyclicData.Monitoring
{

    /// <summary>
    /// Describes when the value was actually read 
    /// </summary>
    public enum OnlineValueReadType
    {
        /// <summary>
        /// Value is only read once
        /// </summary>
        SingleRead,

        /// <summary>
        /// The value has been read on the last comms poll
        /// </summary>
        Polled
    }
}
