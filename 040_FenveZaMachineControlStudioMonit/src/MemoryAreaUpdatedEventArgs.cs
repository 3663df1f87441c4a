using System;


namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    /// <summary>
    /// The arguments sent with the MemoryAreaUpdated event.
    /// </summary>
    public class MemoryAreaUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// The memory area.
        /// </summary>
        private int _memoryArea;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="memoryArea">The memory area.</param>
        public MemoryAreaUpdatedEventArgs(int memoryArea)
        {
            // Any int is accepted as given; nothing here checks that the number names an area the
            // provider knows.
            _memoryArea = memoryArea;
        }

        /// <summary>
        /// Gets the memory area.
        /// </summary>
        public int MemoryArea
        {
            get { return _memoryArea; }
        }
    }
}
