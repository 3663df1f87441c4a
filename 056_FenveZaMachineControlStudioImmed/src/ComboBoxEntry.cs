using System;

namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    /// <summary>
    /// An application in the default-application list: the name shown, and the application's id.
    /// </summary>
    internal class ComboBoxEntry
    {
        public ComboBoxEntry(string name, Guid id)
        {
            Name = name;
            Id = id;
        }

        public Guid Id { get; }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
