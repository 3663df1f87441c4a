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
    }
}
