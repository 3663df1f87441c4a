namespace FenveZa.OfflineCyclicData
{
    /// <summary>
    /// How a line of the SML status report is logged: an error, or an enhanced (detail) message.
    /// </summary>
    internal enum SeverityType
    {
        Error,
        Enhanced
    }
}
