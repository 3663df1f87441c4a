// Stand-in for the host platform: the kinds of access to a bit.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum Access
    {
        BitAccessRead,
        BitAccessWrite,
        BitAccessSet,
        BitAccessReset,
        // The names of the TriCore back end.
        Get = BitAccessRead,
        Set = BitAccessSet,
        Clear = BitAccessReset,
        /// <summary>Writes the value: sets or clears the bit.</summary>
        SetReset = BitAccessWrite,
    }
}
