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
        // The RX and SH back ends' names.
        gp = General,
        INT32 = General,
        Normal = General,
        GeneralRegister = General,
        GENERAL_PURPOSE = General,
        R = General,
        Caller = General,
        Real = FloatingPoint,
        FloatPointRegister = FloatingPoint,
        FLOATING_POINT = FloatingPoint,
        FPR = FloatingPoint,
        FR = FloatingPoint,
        RFloat = FloatingPoint,
        Single = FloatingPoint,
    }
}
