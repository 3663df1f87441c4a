// Stand-in for the host platform: whether the initial value of a variable could be determined.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum InitialValueResult
    {
        NoError,
        NotAVariable,
        NoInitialValue
    }
}
