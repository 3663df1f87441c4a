// Stand-in for the maker's comms server library: one item of file information.
namespace FenveZa.CommsServer
{
    public class FileAttribute
    {
        public T_FILE_ATTRIBUTE_TYPE AttribType { get; set; }

        public long FileLength { get; set; }

        /// <summary>The CRC-32 of the file's content.</summary>
        public int CRC32 { get; set; }
    }
}
