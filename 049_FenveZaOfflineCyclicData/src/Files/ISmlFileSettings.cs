namespace FenveZa.OfflineCyclicData.Files
{
    /// <summary>
    /// Represents the file download settings configurable by the implementing
    /// project.
    /// </summary>
    public interface ISmlFileSettings
    {
        /// <summary>
        /// Gets the standard SML file path as supplied by the implementing project.
        /// </summary>
        string TargetFilePath { get; }

        /// <summary>
        /// Gets the rate at which the system should check for file download success.
        /// </summary>
        int PollRateMs { get; }

        /// <summary>
        /// Gets the time with which to wait to check the download before timing out.
        /// </summary>
        int TimeoutMs { get; }
    }
}
