namespace FenveZa.OfflineCyclicData.AutoCode
{
    /// <summary>
    /// Assembly Mapping Data Direction.
    /// </summary>
    public enum MappingDirection
    {
        /// <summary>
        /// Input Only
        /// </summary>
        Input,

        /// <summary>
        /// Output Only
        /// </summary>
        Output,

        /// <summary>
        /// It is undefined whether data is Input or Output
        /// </summary>
        Undefined
    }
}
