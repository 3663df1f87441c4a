// Stand-in for the host platform: the kinds of access to a bit. Get/Read and SetReset/Write are the same
// values as BitAccessRead and BitAccessWrite.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum Access
    {
        BitAccessRead,
        BitAccessWrite,
        BitAccessSet,
        BitAccessReset,
        Get = BitAccessRead,
        SetReset = BitAccessWrite,
        Set = BitAccessSet,
        Reset = BitAccessReset,
        Read = BitAccessRead,
        Write = BitAccessWrite,
    }
}
