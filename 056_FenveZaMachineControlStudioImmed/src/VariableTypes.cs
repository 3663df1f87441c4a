namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using System;

    /// <summary>
    /// Defines how to go through the application stack.
    /// </summary>
    public enum ApplicationResolutionMode
    {
        /// <summary>
        /// Only the needed applications will be parsed.
        /// </summary>
        None,

        /// <summary>
        /// Only the active application.
        /// </summary>
        ActiveApplication,

        /// <summary>
        /// All the logged in applications.
        /// </summary>
        LoggedinApplication
    }

    /// <summary>
    /// Flag for the variable type.
    /// </summary>
    [Flags]
    public enum VariableTypeFlags
    {
        /// <summary>
        /// No type defined. Will be replaced by the default (all types).
        /// </summary>
        None = 0,

        /// <summary>
        /// ElreVia variable for read.
        /// </summary>
        ElreviaRead = 1,

        /// <summary>
        /// ElreVia variable for write.
        /// </summary>
        ElreviaWrite = 2,

        /// <summary>
        /// Drive's parameter for read.
        /// </summary>
        DriveParameterRead = 4,

        /// <summary>
        /// Drive's parameter for write.
        /// </summary>
        DriveParameterWrite = 8,

        /// <summary>
        /// Drive's register for reading or writing.
        /// </summary>
        PlcRegister = 16
    }
}
