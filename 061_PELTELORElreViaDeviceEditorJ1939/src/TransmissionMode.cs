namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// transmission modes of a parameter group
    /// </summary>
    public enum TransmissionMode
    {
        /// <summary>
        /// Declaration order gives values 0 to 3, so keep it if values are stored.
        /// </summary>
        CHANGE_OF_STATE,
        CYCLIC,
        ON_REQUEST,
        APPLICATION_TRIGGERED
    };
}
