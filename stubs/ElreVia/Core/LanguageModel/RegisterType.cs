// Stand-in for the host platform: the kinds of machine registers.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum RegisterType
    {
        Data,
        Address,
        General,
        FloatingPoint,
        // Other back ends name the same kinds so.
        GP = General,
        GPR = General,
        GPReg = General,
        INT = General,
        INTEGER = General,
        FP = FloatingPoint,
        FPU = FloatingPoint,
        FPUReg = FloatingPoint,
        FLOAT = FloatingPoint,
        KFloat = FloatingPoint,
        // The names of the TriCore back end.
        DR = Data,
        AR = Address,
        dRegister = Data,
        aRegister = Address,
    }
}
