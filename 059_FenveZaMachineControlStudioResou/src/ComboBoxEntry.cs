namespace FenveZa.MachineControlStudio.ResourceMonitor
{
    using System;

    /// <summary>
    /// Entry type for a combobox.
    /// </summary>
    internal class ComboBoxEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxEntry"/> class.
        /// </summary>
        /// <param name="name">The name of the combobox entry.</param>
        /// <param name="id">The guid used for application identification.</param>
        public ComboBoxEntry(string name, Guid id)
        {
            // Name and Id are stored as given; a null name would make the combobox show an empty
            // entry.
            this.Name = name;
            this.Id = id;
        }

        /// <summary>
        /// Gets the Id of this instance.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name of this instance.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Displays the name of this entry.
        /// </summary>
        /// <returns>Returns the name of this instance.</returns>
        public override string ToString()
        {
            // The combobox shows this text for the entry, so the display is the name while the Id
            // identifies the application.
            return this.Name;
        }
    }
}
