namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// The result of one update of an application monitor.
    /// </summary>
    public class ApplicationMonitorResult
    {
    }
}
