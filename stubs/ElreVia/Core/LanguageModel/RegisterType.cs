// Stand-in for the host platform: the kinds of machine registers. The back ends name the general and
// the floating-point registers in several ways: the other names are the same values.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum RegisterType
    {
        Data,
        Address,
        General,
        FloatingPoint,
        gp = General,
        INT32 = General,
        Normal = General,
        GeneralRegister = General,
        GENERAL_PURPOSE = General,
        GPR = General,
        R = General,
        Caller = General,
        FPU = FloatingPoint,
        Real = FloatingPoint,
        FloatPointRegister = FloatingPoint,
        FLOATING_POINT = FloatingPoint,
        FPR = FloatingPoint,
        FR = FloatingPoint,
        RFloat = FloatingPoint,
        Single = FloatingPoint,
    }
}
