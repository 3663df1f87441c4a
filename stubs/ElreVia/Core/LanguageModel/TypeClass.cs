// Stand-in for the host platform: the classes of data types of the language model. The upper-case
// names are the same values.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum TypeClass
    {
        Bool,
        Byte,
        Word,
        DWord,
        LWord,
        SInt,
        Int,
        DInt,
        LInt,
        USInt,
        UInt,
        UDInt,
        ULInt,
        Real,
        LReal,
        String,
        WString,
        Time,
        Userdef,
        Array,
        Unknown,
        DINT = DInt,
        ULINT = ULInt,
        REAL = Real,
        LREAL = LReal,
    }
}
