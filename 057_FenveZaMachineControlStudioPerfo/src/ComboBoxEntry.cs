/*
 * Holds a read-only name and Guid pair whose text form is the name alone.
 */
using System;

namespace FenveZa.MachineControlStudio.PerformanceMonitor
{
    internal class ComboBoxEntry
    {
        public ComboBoxEntry(string name, Guid id)
        {
            Name = name;
            Id = id;
        }

        public Guid Id { get; }

        public string Name { get; }

        /// <summary>
        /// Returning Name makes controls that display items through ToString show the name, while
        /// Id stays available.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
