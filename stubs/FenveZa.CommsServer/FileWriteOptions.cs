// Stand-in for the maker's comms server library: what a drive does with a file written to it.
namespace FenveZa.CommsServer
{
    public enum FileWriteOptions
    {
        Save,
    }
}
