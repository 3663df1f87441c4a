// Stand-in for the host platform: the language whose keywords a scanner gives.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum IECLanguage
    {
        IEC,
    }
}
