// Stand-in for the host platform: the names of compiler attributes.
namespace _3S.ElreVia.Core.LanguageModel
{
    public static class CompileAttributes
    {
        public const string ATTRIBUTE_NO_PRECOMPILE_CHECKS = "no-precompile-checks";

        public const string ATTRIBUTE_SIGNATURE_FLAG = "signatureflag";

        public const string ATTRIBUTE_POU_FLAG = "pouflag";

        public const string ATTRIBUTE_CPPCOMPATIBLE = "cppcompatible";

        public const string ATTRIBUTE_CPPEXTERNAL = "cppexternal";

        public const string ATTRIBUTE_HIDE_FROM_TASK_CONFIGURATION = "hide_from_taskconfiguration";

        public const string ATTRIBUTE_PROPERTY = "property";

        public const string ATTRIBUTE_HIDE = "hide";

        public const string ATTRIBUTE_SKIP_IMPLEMENTED_ITF_CHECK = "skip_implemented_itf_check";

        public const string ATTRIBUTE_EXPLICIT_INIT_EXIT_HANDLING = "explicit_init_exit_handling";

        public const string ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS = "allow_external_var_in_out_access";

        public const string ATTRIBUTE_USESINSTANCELAZIES = "usesinstancelazies";
    }
}
