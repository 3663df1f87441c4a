// Stand-in for the host platform: the IEC type classes. The upper-case names are the same values.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum TypeClass
    {
        Bool,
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
        DINT = DInt,
        ULINT = ULInt,
        REAL = Real,
        LREAL = LReal,
    }
}
