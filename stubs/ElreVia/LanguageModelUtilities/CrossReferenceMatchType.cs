// Stand-in for the host platform: how a cross reference matched its identifier.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public enum CrossReferenceMatchType
    {
        ByName
    }
}
