// Stand-in for the host platform: builds a function block (see PouBuilder).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{1D8F1210-46D0-4C21-9FED-3159BA086037}")]
    public class FunctionBlockBuilder : PouBuilder, IFunctionBlockBuilder
    {
        protected override string Keyword => "FUNCTION_BLOCK";
    }
}
