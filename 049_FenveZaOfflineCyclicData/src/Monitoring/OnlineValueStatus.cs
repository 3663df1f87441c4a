namespace FenveZa.OfflineCyclicData.Monitoring
{
    /// <summary>
    /// the status of the value when it was read 
    /// </summary>
    public enum OnlineValueStatus
    {
        Unknown = 0,

        Good = 1,

        Unsupported = 2,
    }
}
