namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    using System.Collections.Generic;

    /// <summary>
    /// Usage for a mount point.
    /// </summary>
    public class StorageDeviceUsage
    {
        /// <summary>
        /// The mount point.
        /// </summary>
        private string _mountPoint;

        /// <summary>
        /// The capasity.
        /// </summary>
        private long _capacity;

        /// <summary>
        /// The usage items.
        /// </summary>
        private List<StorageDeviceUsageItem> _items;

        /// <summary>
        /// Initialises a new instance of the <see cref="StorageDeviceUsage"/> class.
        /// </summary>
        /// <param name="mountPoint">The mount point.</param>
        /// <param name="totalSize">The total size of the device, in bytes.</param>
        public StorageDeviceUsage(string mountPoint, long totalSize)
        {
            _mountPoint = mountPoint;
            // Capacity is kept in bytes as given; nothing checks it against the summed usage
            // items, so they may exceed it.
            _capacity = totalSize;
            // The list starts empty and is the same object Usage returns, so callers fill it
            // through Usage and a device with no items reports no usage.
            _items = new List<StorageDeviceUsageItem>();
        }

        /// <summary>
        /// Gets the mount point.
        /// </summary>
        public string MountPoint
        {
            get { return _mountPoint; }
        }

        /// <summary>
        /// Gets the total capacity, in bytes.
        /// </summary>
        public long Capacity
        {
            get { return _capacity; }
        }

        /// <summary>
        /// Gets the usage for the mount point.
        /// </summary>
        public ICollection<StorageDeviceUsageItem> Usage
        {
            // The live list is returned rather than a copy, so callers can add or remove items and
            // every holder of this object sees the change.
            get { return _items; }
        }
    }
}
