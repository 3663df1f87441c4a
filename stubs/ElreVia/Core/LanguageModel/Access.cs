// Stand-in for the host platform: the kinds of access to a bit.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum Access
    {
        BitAccessRead,
        BitAccessWrite,
        BitAccessSet,
        BitAccessReset,
        Read = BitAccessRead,
        SetResetAccess = BitAccessWrite,
        SetReset = BitAccessWrite,
        Set = BitAccessSet,
        Reset = BitAccessReset,
        // The names of the TriCore, RX and SH back ends.
        Get = BitAccessRead,
        Clear = BitAccessReset,
        Write = BitAccessWrite,
    }
}
