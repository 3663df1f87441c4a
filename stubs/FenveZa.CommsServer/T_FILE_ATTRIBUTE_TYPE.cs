// Stand-in for the maker's comms server library: the kinds of file information a device gives.
namespace FenveZa.CommsServer
{
    public enum T_FILE_ATTRIBUTE_TYPE
    {
        FILE_ATTRIB,
        /// <summary>All of a file's information, its checksum too.</summary>
        COMPLETE_FILE,
    }
}
