// Stand-in for the host platform: the size of a direct variable (%IX, %IB, %IW, %ID, %IL).
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum DirectVariableSize
    {
        Bit,
        Byte,
        Word,
        DWord,
        LWord,
    }
}
