namespace FenveZa.Elrevia.Plugins.CustomMenus.Helpers
{
    /// <summary>
    /// Enum for one of the Slot values every parameter has. Marks the location of the parameter (drive, Slot 1, 2, 3)
    /// </summary>
    internal enum Slot
    {
        /// <summary>
        /// Drive is 0, the value used for entries from non-slot menus.
        /// </summary>
        Drive,
        // No slot fitted: the drive's own menus.
        None = Drive,
        Slot1,
        Slot2,
        Slot3
    }
}
