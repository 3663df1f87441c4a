namespace FenveZa.MachineControlStudio.MonitoringProviders.DUP
{
    /// <summary>
    /// The data areas of a drive user program's compile context, by index.
    /// </summary>
    public enum MemoryArea
    {
        ROM,
        RAM,
        Persistent
    }
}
