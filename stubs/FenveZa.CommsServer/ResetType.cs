// Stand-in for the maker's comms server library: the kind of a drive reset.
namespace FenveZa.CommsServer
{
    public enum ResetType
    {
        Simple,
    }
}
