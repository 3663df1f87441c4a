// Stand-in for the host platform: how a cross reference matches the name looked for.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public enum CrossReferenceMatchType
    {
        Full,
        Partial,
        ByName
    }
}
