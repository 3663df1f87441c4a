namespace FenveZa.ElreVia.Plugins.Common.Data
{
    /// <summary>
    /// Enumeration of the different FenveZa file types
    /// </summary>
    public enum CTFileType
    {
        /// <summary>
        /// Unknown file type
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Extensible Markup Language
        /// </summary>
        Xml,

        /// <summary>
        /// Ini file type
        /// </summary>
        Ini,
        
        /// <summary>
        /// A Text File
        /// </summary>
        Txt
    }
}
