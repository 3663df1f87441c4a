namespace FenveZa.OfflineCyclicDataInterfaces.Python.Links.Mappings
{
    /// <summary>
    /// This interface describes the functionality of the mapping instances.
    /// </summary>
    public interface IScriptMapping
    {
        /// <summary>
        /// Gets the name of the slot.
        /// </summary>
        object name { get; }

        /// <summary>
        /// Gets the number of the slot.
        /// </summary>
        object slot { get; }

        /// <summary>
        /// IEC menu of a mapping that maps an IEC object.
        /// </summary>
        object menu { get; }

        /// <summary>
        /// IEC parameter of a mapping that maps an IEC object.
        /// </summary>
        object parameter { get; }

        /// <summary>
        /// Type of the mapped data as a string.
        /// </summary>
        string type { get; }
    }
}
