namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Structure containing program status details.
    /// </summary>
    public enum ProgramStatus
    {
        /// <summary>
        /// The stopped status of the program.
        /// </summary>
        Stopped,

        /// <summary>
        /// The running status of the program.
        /// </summary>
        Running,

        /// <summary>
        /// The exception status of the program.
        /// </summary>
        Exception
    }
}
