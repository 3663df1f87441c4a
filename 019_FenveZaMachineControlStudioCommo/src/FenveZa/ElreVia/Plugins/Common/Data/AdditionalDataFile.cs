namespace FenveZa.ElreVia.Plugins.Common.Data
{
    /// <summary>
    /// One additional data file of a device: its id and where it lies.
    /// </summary>
    public class AdditionalDataFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalDataFile"/> class.
        /// </summary>
        public AdditionalDataFile(string fileId, string path)
        {
            FileId = fileId;
            Path = path;
        }

        /// <summary>
        /// Gets the id of the file (see <see cref="KnownDataFiles"/>).
        /// </summary>
        public string FileId { get; }

        /// <summary>
        /// Gets the full path of the file.
        /// </summary>
        public string Path { get; }
    }
}
