namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Only used for IO imports to reduce dependencies.
    /// </summary>
    public enum HeapReadModes
    {
        /// <summary>
        /// Absolute value as description
        /// </summary>
        Absolute,
        /// <summary>
        /// Dereferenced Value
        /// </summary>
        Dereferenced,
        // The names 024's DUP online application uses.
        NoDereferencing = Absolute,
        Dereferencing = Dereferenced,
    }
}
