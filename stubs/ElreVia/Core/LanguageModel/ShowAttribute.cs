// Stand-in for the host platform: where a compiler message of the language model is shown.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum ShowAttribute
    {
        ShowAuto
    }
}
