// Stand-in for the host platform: the names of the runtime functions the code generator calls
// (conversions and operators a back end leaves to the runtime), and the paths of the target settings
// of code generation.
namespace _3S.ElreVia.Core.LanguageModel
{
    public static class CGConstants
    {
        public const string any32_to_int64 = "any32_to_int64";
        public const string any32_to_real32 = "any32_to_real32";
        public const string any32_to_real64 = "any32_to_real64";
        public const string any32_to_string = "any32_to_string";
        public const string any32_to_wstring = "any32_to_wstring";
        public const string any64_to_real32 = "any64_to_real32";
        public const string any64_to_real64 = "any64_to_real64";
        public const string any64_to_string = "any64_to_string";
        public const string any64_to_wstring = "any64_to_wstring";
        public const string compare_and_swap = "compare_and_swap";
        public const string exchange_and_add = "exchange_and_add";
        public const string get_ltime = "get_ltime";
        public const string get_time = "get_time";
        public const string int32_div = "int32_div";
        public const string int32_mod = "int32_mod";
        public const string int64_abs = "int64_abs";
        public const string int64_add = "int64_add";
        public const string int64_div = "int64_div";
        public const string int64_limit = "int64_limit";
        public const string int64_max = "int64_max";
        public const string int64_min = "int64_min";
        public const string int64_mod = "int64_mod";
        public const string int64_mul = "int64_mul";
        public const string int64_shr = "int64_shr";
        public const string int64_sub = "int64_sub";
        public const string int64_to_any32 = "int64_to_any32";
        public const string new_real32_to_string = "new_real32_to_string";
        public const string new_real32_to_wstring = "new_real32_to_wstring";
        public const string real32_abs = "real32_abs";
        public const string real32_acos = "real32_acos";
        public const string real32_add = "real32_add";
        public const string real32_asin = "real32_asin";
        public const string real32_atan = "real32_atan";
        public const string real32_cos = "real32_cos";
        public const string real32_div = "real32_div";
        public const string real32_eq = "real32_eq";
        public const string real32_exp = "real32_exp";
        public const string real32_expt = "real32_expt";
        public const string real32_ge = "real32_ge";
        public const string real32_gt = "real32_gt";
        public const string real32_le = "real32_le";
        public const string real32_limit = "real32_limit";
        public const string real32_ln = "real32_ln";
        public const string real32_log = "real32_log";
        public const string real32_lt = "real32_lt";
        public const string real32_max = "real32_max";
        public const string real32_min = "real32_min";
        public const string real32_mul = "real32_mul";
        public const string real32_ne = "real32_ne";
        public const string real32_sin = "real32_sin";
        public const string real32_sqrt = "real32_sqrt";
        public const string real32_sub = "real32_sub";
        public const string real32_tan = "real32_tan";
        public const string real32_to_any32 = "real32_to_any32";
        public const string real32_to_any64 = "real32_to_any64";
        public const string real32_to_real64 = "real32_to_real64";
        public const string real32_to_string = "real32_to_string";
        public const string real32_to_wstring = "real32_to_wstring";
        public const string real32_trunc = "real32_trunc";
        public const string real64_abs = "real64_abs";
        public const string real64_acos = "real64_acos";
        public const string real64_add = "real64_add";
        public const string real64_asin = "real64_asin";
        public const string real64_atan = "real64_atan";
        public const string real64_cos = "real64_cos";
        public const string real64_div = "real64_div";
        public const string real64_eq = "real64_eq";
        public const string real64_exp = "real64_exp";
        public const string real64_expt = "real64_expt";
        public const string real64_ge = "real64_ge";
        public const string real64_gt = "real64_gt";
        public const string real64_le = "real64_le";
        public const string real64_limit = "real64_limit";
        public const string real64_ln = "real64_ln";
        public const string real64_log = "real64_log";
        public const string real64_lt = "real64_lt";
        public const string real64_max = "real64_max";
        public const string real64_min = "real64_min";
        public const string real64_mul = "real64_mul";
        public const string real64_ne = "real64_ne";
        public const string real64_sin = "real64_sin";
        public const string real64_sqrt = "real64_sqrt";
        public const string real64_sub = "real64_sub";
        public const string real64_tan = "real64_tan";
        public const string real64_to_any32 = "real64_to_any32";
        public const string real64_to_any64 = "real64_to_any64";
        public const string real64_to_real32 = "real64_to_real32";
        public const string real64_to_string = "real64_to_string";
        public const string real64_to_wstring = "real64_to_wstring";
        public const string real64_trunc = "real64_trunc";
        public const string string_to_any32 = "string_to_any32";
        public const string string_to_any64 = "string_to_any64";
        public const string string_to_real32 = "string_to_real32";
        public const string string_to_real64 = "string_to_real64";
        public const string string_to_wstring = "string_to_wstring";
        public const string test_and_set = "test_and_set";
        public const string uint32_div = "uint32_div";
        public const string uint32_mod = "uint32_mod";
        public const string uint64_add = "uint64_add";
        public const string uint64_div = "uint64_div";
        public const string uint64_limit = "uint64_limit";
        public const string uint64_max = "uint64_max";
        public const string uint64_min = "uint64_min";
        public const string uint64_mod = "uint64_mod";
        public const string uint64_mul = "uint64_mul";
        public const string uint64_rol = "uint64_rol";
        public const string uint64_ror = "uint64_ror";
        public const string uint64_shl = "uint64_shl";
        public const string uint64_shr = "uint64_shr";
        public const string uint64_sub = "uint64_sub";
        public const string wstring_to_any32 = "wstring_to_any32";
        public const string wstring_to_any64 = "wstring_to_any64";
        public const string wstring_to_real32 = "wstring_to_real32";
        public const string wstring_to_real64 = "wstring_to_real64";
        public const string wstring_to_string = "wstring_to_string";
        /// <summary>The target setting: the device stores values most significant byte first.</summary>
        public const string TRG_MOTOROLABYTEORDER = @"memory-layout\motorola-byteorder";
        /// <summary>The target setting: the device has a floating-point unit.</summary>
        public const string TRG_FPU = @"codegenerator\fpu";
        /// <summary>The target setting: the bytes a breakpoint instruction takes.</summary>
        public const string TRG_BREAKPOINT_SIZE = @"codegenerator\breakpoint-size";
        /// <summary>The target setting: the data area the runtime's global data pointer points into (-1: none).</summary>
        public const string TRG_RTS_GLOBALDATAPOINTER_AREA = @"codegenerator\rts-globaldatapointer-area";

        /// <summary>The word that marks a call's frame on the stack for the exception handling.</summary>
        public const uint STACKMARKER32 = 0xAFFEAFFE;
    }
}
