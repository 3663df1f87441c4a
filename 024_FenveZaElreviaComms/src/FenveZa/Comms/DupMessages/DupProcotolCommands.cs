namespace FenveZa.Comms.DupMessages
{
    /// <summary>
    /// Enumeration for DUP commands
    /// </summary>
    public enum Commands
    {
        /// <summary>
        /// Read Executable Image Header command
        /// </summary>
        ReadExecutableImageHeader,
        
        /// <summary>
        /// Read Program Heap command
        /// </summary>
        ReadProgramHeap,
        
        /// <summary>
        /// Write Program Heap command
        /// </summary>
        WriteProgramHeap,
        
        /// <summary>
        /// Read Program Information String command
        /// </summary>
        ReadProgramInformationString,
        
        /// <summary>
        /// Read Exception Location command
        /// </summary>
        ReadExceptionLocation,
    }

    /// <summary>
    /// Enumeration for successful 'ReadProgramInfoString' requests.
    /// </summary>
    public enum ProgramInfoStrings
    {
        /// <summary>
        /// The program title.
        /// </summary>
        Title = 1,
        
        /// <summary>
        /// The program version.
        /// </summary>
        Version,
        
        /// <summary>
        /// The author that should be named.
        /// </summary>
        Author,
        
        /// <summary>
        /// The company of the author.
        /// </summary>
        Company,
        
        /// <summary>
        /// The date and time the file was last modified.
        /// </summary>
        /// <remarks>
        /// This should be "YYYY-MM-DD HH:MM:SS" format.
        /// </remarks>
        LastModifiedDateTime,
        
        /// <summary>
        /// The name of the ELREVIA project that was compiled into this binary.
        /// </summary>
        ProjectName,
        
        /// <summary>
        /// The ELREVIA V3 IDE name and version.
        /// </summary>
        /// <remarks>
        /// The format should be &lt;company&gt; &lt;product&gt; &lt;version&gt;.&lt;major&gt;.&lt;minor&gt;.&lt;build&gt;
        /// </remarks>
        IdeNameAndVersion,
    }

}
