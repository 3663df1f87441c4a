// Stand-in for the host platform: a cross reference that knows the exact old and new text at its place.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceNode2 : ICrossReferenceNode
    {
        string ShadowedOldText { get; }

        string ShadowedNewText { get; }
    }
}
