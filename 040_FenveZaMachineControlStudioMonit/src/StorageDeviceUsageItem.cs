namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    /// <summary>
    /// One named part of the usage of a mount point (a file or the rest), in bytes.
    /// </summary>
    public class StorageDeviceUsageItem
    {
        public StorageDeviceUsageItem(string name, long size)
        {
            Name = name;
            Size = size;
        }

        public string Name { get; }

        public long Size { get; }
    }
}
