// Stand-in for the host platform: builds a global variable list (see PouBuilder; its variables are global).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2F5A007B-910D-4D18-AEF6-EAEB4CAF0CDF}")]
    public class GVLBuilder : PouBuilder, IGVLBuilder
    {
        protected override string Keyword => "(* GVL *)";

        protected override string Section(VarFlag flags) => flags == VarFlag.Constant ? "VAR_GLOBAL CONSTANT" : "VAR_GLOBAL";
    }
}
