// Stand-in for the maker's comms server library: options of a file written to a device's disk.
namespace FenveZa.CommsServer
{
    public enum FileWriteOptions
    {
        FILE_WRITE_NONE,
        Save,
    }
}
